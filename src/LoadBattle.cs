using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen shown while the Battle scene loads; InGameManager hides it when the fight starts.
/// </summary>
public class LoadBattle : MonoBehaviour
{
    public GameObject panel;

    public void EnterBattle(Action callback)
    {
        panel.SetActive(true);
        StartCoroutine(Load(callback));
    }

    IEnumerator Load(Action callback)
    {
        SceneManager.LoadScene(SceneIndex.Battle);
        yield return null;
        callback();
    }

    public void HideLoadBattle()
    {
        panel.SetActive(false);
    }
}
