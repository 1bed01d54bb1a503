/*
 * Provides a depth-first search for a named descendant and integer formatting with a chosen group
 * separator.
 */
using System.Globalization;
using UnityEngine;

public static class GenericFunctionsScript
{
    // The named descendant, active or not.
    public static GameObject FindChild(GameObject parent, string name)
    {
        foreach (Transform child in parent.transform)
        {
            GameObject found = child.name == name ? child.gameObject : FindChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static string AddSeparatorInInt(int value, string separator)
    {
        // The "#,0" format groups digits by three, so 1500000 with "." gives "1.500.000".
        return value.ToString("#,0", new NumberFormatInfo { NumberGroupSeparator = separator });
    }
}
