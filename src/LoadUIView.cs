using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loading overlay that covers a view switch.
/// </summary>
public class LoadUIView : MonoBehaviour
{
    public GameObject panel;

    /// <summary>
    /// Shows the overlay and runs the callback a frame later (frames do not depend on timeScale).
    /// </summary>
    public void StartoadView(Action callback)
    {
        panel.SetActive(true);
        StartCoroutine(RunNextFrame(callback));
    }

    IEnumerator RunNextFrame(Action callback)
    {
        yield return null;
        callback();
    }

    public void EndLoadView(Action callback = null)
    {
        panel.SetActive(false);
        if (callback != null)
            callback();
    }
}
