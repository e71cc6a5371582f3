using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a menu scene, then opens the view GameManager.nextView names (menu, next fight or unlock).
/// </summary>
public class LoadMainMenu : MonoBehaviour
{
    public void ShowBackground(int sceneIndex)
    {
        StartCoroutine(Load(sceneIndex));
    }

    IEnumerator Load(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
        // The battle music ends with the battle; each menu view plays its own.
        SingletonMono<AudioManager>.I.StopMusic();
        yield return null;
        ViewManager.BackEmptyWithView(SingletonMono<GameManager>.I.nextView);
    }
}
