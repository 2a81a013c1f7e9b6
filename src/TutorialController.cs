using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public static TutorialController instance;
    /// <summary>Lantern uses left before the lantern tutorial shows; Bottle counts it down.</summary>
    public int FillLantern = 1;
    public GameObject tutorialPanel;

    void Awake()
    {
        instance = this;
    }

    /// <summary>Shows the panel and records it shown for that level, which Bottle reads.</summary>
    public void ShowTutorial(int level, TutorialAppear when)
    {
        tutorialPanel.SetActive(true);
        Bottle.isShowed = true;
        Bottle.lastLevel = level;
    }
}
