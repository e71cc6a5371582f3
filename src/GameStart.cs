using UnityEngine;

/// <summary>
/// Boot scene start: loads the config tables and the save, then goes to the main scene.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        ConfigDataManager.Load();
        SingletonMono<DataManager>.I.LoadGameData();
        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }
}
