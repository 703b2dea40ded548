/*
 * Drives levelling: the slider mirrors the player's xp. When the slider fills, the level rises, xp
 * resets, the game pauses for an upgrade pick, and the bar grows for the next level.
 */
using UnityEngine.UI;
using UnityEngine;

public class XpBar : MonoBehaviour
{
    public PlayerStat playerStat;
    public Slider slider;
    /// <summary>
    /// The field is static, so every instance shares it and it keeps its value across scene loads.
    /// </summary>
    public static bool GameIsPaused = false;
    public GameObject pauseMenuUI;
    public UpgradeManager upgradeManager;
    public RectTransform[] upgradeSelect;
    
    public void Update()
    {
       slider.value = playerStat.xp;

       if (slider.value == slider.maxValue)
       {
           playerStat.level++;
           playerStat.xp = 0;
           CheckGamePaused();
           SetupMaxValue();
       }
    }

    public void SetupMaxValue()
    {
        // Runs after the level increase, so the bar grows by the new level, e.g. a max of 5 at
        // level 2 becomes 7.
        slider.maxValue = slider.maxValue + playerStat.level;
    }

    public void CheckGamePaused()
    {
        // Works as a toggle: a level-up that happens while already paused resumes instead.
        if(GameIsPaused)
        {
            Resume();
        }
        else
        {
            Pause();
        }
    }

    public void Resume()
    {    

        upgradeSelect[0].localScale = new Vector3(0, 0, 0);
        upgradeSelect[1].localScale = new Vector3(0, 0, 0);
        upgradeSelect[2].localScale = new Vector3(0, 0, 0);
        Time.timeScale = 1f;
        GameIsPaused = false;

        for (int i = 0; i < upgradeManager.upgradeSelect.Length; i++)
        {
            upgradeManager.upgradeSelect[i].gameObject.SetActive(true);
        }

        
    }

    void Pause()
    {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;

        upgradeManager.ChoseRandomlyUpgrade();
    }
}
