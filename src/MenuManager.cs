/*
 * Button handlers for the main menu. The scene names must match scenes in the build, and
 * Application.Quit has no effect in the editor.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public void PlayButton()
    {
        SceneManager.LoadScene("Game");
    }
    public void ExitButton()
    {
        Application.Quit();
    }
    public void UpgradeButton()
    {
        SceneManager.LoadScene("Upgrade");
    }
}
