/*
 * Keeps a stack of pooled dialogs with only the top one current. Init runs after the first frame
 * ends; it takes the "DialogManager" pool and maps each DialogIndex to a prefab name, so Show
 * cannot work before then. Show spawns a dialog, parents it here, runs Setup, pushes it and calls
 * its WalkIn. Hide accepts only the current dialog: it calls WalkOut, removes and despawns it,
 * unloads its textures, makes the dialog below current and walks it in again, then runs the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class DialogManager : SingletonMono<DialogManager>
{
    /// <summary>
    /// Only the four indices added in Init resolve; any other DialogIndex makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<DialogIndex, string> dialogDictionary;
    List<BaseDialog> dialogStack;
    BaseDialog currentDialog;
    SpawnPool dialogPool;

    public static BaseDialog CurrentDialog()
    {
        return I.currentDialog;
    }

    IEnumerator Start(){
        yield return new WaitForEndOfFrame();
        Init();
    }

    void Init(){
        dialogPool = PoolManager.Pools ["DialogManager"];
        dialogDictionary = new Dictionary<DialogIndex, string>();
        dialogDictionary[DialogIndex.MessageDialog] = "MessageDialog";
        dialogDictionary[DialogIndex.ExitGameDialog] = "ExitGameDialog";
        dialogDictionary[DialogIndex.DailyLoginDialog] = "DailyLoginDialog";
        dialogDictionary[DialogIndex.BuyZeniDialog] = "BuyZeniDialog";
        dialogStack = new List<BaseDialog>();
        currentDialog = null;
    }

    public static void Show(DialogIndex dialogID)
    {
        Show(dialogID, null);
    }

    public static void Show(DialogIndex dialogID, DialogParams @params)
    {
        I._Show(dialogID, @params);
    }

    void _Show(DialogIndex dialogID, DialogParams _params)
    {
        BaseDialog newDialog = dialogPool.Spawn(dialogDictionary[dialogID]).GetComponent<BaseDialog>();
        if (newDialog == null)
        {
            Debug.LogError("View prefab not found " + dialogID.ToString());
            return;
        }
        newDialog.transform_.SetParent(gameObject.transform);
        newDialog.transform_.localScale = Vector3.one;
        newDialog.transform_.localPosition = Vector3.zero;
        newDialog.dialogID = dialogID;
        // Setup fills the dialog before it is pushed and walked in.
        newDialog.Setup(_params);
        dialogStack.Add(newDialog);
        currentDialog = newDialog;
        // A coroutine runs synchronously up to its first yield, so WalkIn is called here on the
        // dialog just made current.
        StartCoroutine("ExecuteWalkIn");
    }

    public static void Hide()
    {
        HideAndRun(I.currentDialog, null);
    }

    public static void Hide(BaseDialog dialog)
    {
        HideAndRun( dialog, null);
    }

    public static void HideAndRun(BaseDialog dialog, Action callback)
    {
        I._Hide(dialog, callback);
    }

    void _Hide(BaseDialog _dialog, Action callback)
    {
        if (_dialog == null)
            return;
        // Hiding a dialog that is not on top only logs and leaves the stack unchanged.
        if (_dialog != currentDialog)
        {
            Debug.LogError("[DialogManager] Hide wrong dialog!!!");
            Debug.LogError("Current dialog: " + (currentDialog != null ? currentDialog.dialogID : DialogIndex.None));
            Debug.LogError("Hide dialog: " + _dialog.dialogID);
            return;
        }
        // Runs at once up to its yield, so WalkOut fires while _dialog is still current.
        StartCoroutine(ExecuteWalkOut());
        dialogStack.Remove(_dialog);
        if (dialogPool.IsSpawned(_dialog.gameObject.transform))
            dialogPool.Despawn(_dialog.gameObject.transform);
        Resources.UnloadUnusedAssets();
        // currentDialog is still the dialog being hidden here, so these are its textures.
        if (currentDialog != null)
        {
            for (int i = 0; i < currentDialog.texturesUnloadWhenDestroy.Count; i++)
            {
                if (currentDialog.texturesUnloadWhenDestroy[i] != null)
                    Resources.UnloadAsset(currentDialog.texturesUnloadWhenDestroy[i]);
            }
            Resources.UnloadUnusedAssets();
        }

		// With dialogs left, the next one down becomes current and walks in again; with none left,
		// no dialog is current.
		if (dialogStack.Count > 0) {
			currentDialog = dialogStack [dialogStack.Count - 1];
			// An uncovered dialog gets WalkIn again each time it comes back to the top.
			StartCoroutine("ExecuteWalkIn");
		}
		else
			currentDialog = null;

        // The callback runs after the next dialog has become current.
        if (callback != null)
            callback.Invoke();
    }
    
    IEnumerator ExecuteWalkIn()
    {
        if (currentDialog != null)
        {
            currentDialog.WalkIn();
        }
        yield break;
    }
    
    IEnumerator ExecuteWalkOut()
    {
        if (currentDialog != null)
        {
            currentDialog.WalkOut();
        }
        yield break;
    }
}
