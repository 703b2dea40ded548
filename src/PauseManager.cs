/*
 * Escape shows the pause menu and freezes time by setting timeScale to zero. Update keeps running
 * while paused, so input is still read.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    public GameObject pauseMenu;
    
    // Update is called once per frame
    void Update()
    {  
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            PauseMenu();
        }   
    }

    public void PauseMenu()
    {
        pauseMenu.SetActive(true);
        Time.timeScale =0f;
    }
    public void ResumeMenu()
    {
        pauseMenu.SetActive(false);
        Time.timeScale =1f;
    }
     public void ExitGame()
    {   
        // timeScale is global and survives a scene load, so it is restored before returning to the
        // menu.
        Time.timeScale =1f;
        SceneManager.LoadScene("Menu");
    }
}
