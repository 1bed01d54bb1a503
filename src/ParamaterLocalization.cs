/*
 * Each method replaces every "{0}" in Localize.MainTranslation with a fixed amount text.
 */
using I2.Loc;
using UnityEngine;

public class ParamaterLocalization : MonoBehaviour 
{

	public void EarnMoney()
    {
        // Replace returns a new string, which is written back. Once the placeholder is gone, calls
        // have no effect until MainTranslation holds "{0}" again.
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", "500$");
    }
    public void Money100k()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", "100.000");
    }
    public void Money250k()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", "250.000");
    }
    public void Money350k()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", "350.000");
    }
    public void Money500k()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", "500.000");
    }
    public void Money750k()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", "1.000.000");
    }
    public void Money1m()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", "1.500.000");
    }

}
