/*
 * Sets up one level button from its object name. It reads the number after "Level", shows it, and
 * compares it with the player's last level to choose the locked, current or completed badge. A
 * click hands the number to UIManager.LevelSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour 
{
    private int level = 1;

    public void Start()
    {
        // Example: an object named "Level7" gives 7. Any other text left in the name makes
        // Convert.ToInt32 throw.
        level = System.Convert.ToInt32(this.name.Replace("Level", string.Empty));
        var text = GenericFunctionsScript.FindChild(gameObject, "Text").GetComponent<Text>();
        text.text = level.ToString();
        GameObject locked = GenericFunctionsScript.FindChild(gameObject, "Locked");
        GameObject Completed = GenericFunctionsScript.FindChild(gameObject, "Completed");
        GameObject notCompleted = GenericFunctionsScript.FindChild(gameObject, "NotCompleted");

        // Levels above LastLevel are locked and can't be clicked, the equal level is current and
        // unfinished, and lower ones are completed. With LastLevel 3, level 4 is locked, level 3
        // is not completed and level 2 is completed.
        if(Player.Instance.LastLevel < level)
        {
            Completed.SetActive(false);
            notCompleted.SetActive(false);
            locked.SetActive(true);
            GetComponent<Button>().interactable = false;
            
        }
        else
        {
            locked.SetActive(false);
            if(Player.Instance.LastLevel == level)
            {
                notCompleted.SetActive(true);
            }
            else
            {
                Completed.SetActive(true);
            }
        }

        GetComponent<Button>().onClick.AddListener(() => { FindObjectOfType<UIManager>().LevelSelect(level); });
    }


 
}
