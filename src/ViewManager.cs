/*
 * Shows one pooled full-screen view at a time and keeps a history stack of ViewIndex values. Init
 * waits for the first frame to end, maps each index to a prefab name, takes the "ViewManager" pool
 * and switches to currentViewIndex. A switch updates the history, then either loads at once when
 * no view is shown, or walks the current view out, unloads its textures, despawns it and loads the
 * next. The new view is set up off-screen, then moved to the origin and given PreWalkIn, its
 * WalkIn delay, WalkedIn and finally the switch callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class ViewManager : SingletonMono<ViewManager>
{
    /// <summary>
    /// Static, so it outlives any one ViewManager; SwitchPrevious reads its last entry and throws
    /// ArgumentOutOfRangeException when it is empty.
    /// </summary>
    public static List<ViewIndex> stackView = new List<ViewIndex>();
    public ViewIndex currentViewIndex = ViewIndex.None;
    /// <summary>
    /// Held in fields because they are used only after the walk-out finishes; a second switch
    /// before then replaces them.
    /// </summary>
    Action switchAction = null;
    
    Dictionary<ViewIndex, string> viewDictionary;
    View currentView = null;
    View nextView = null;
    
    ViewParams paramSwitchView;

    /// <summary>
    /// Far off on x so a view being set up is out of sight until it is moved to originPos.
    /// </summary>
    Vector3 standByPos = new Vector3(-1000000f, 0f, 0f);
    Vector3 originPos = Vector3.zero;

    SpawnPool viewPool;

    void Start()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        viewDictionary = new Dictionary<ViewIndex, string>();
        stackView = new List<ViewIndex>();

        viewDictionary[ViewIndex.EmptyView] = "EmptyView";
        viewDictionary[ViewIndex.MenuView] = "MenuView";
        viewDictionary[ViewIndex.ArcadeView] = "ArcadeView";
        viewDictionary[ViewIndex.VersusView] = "VersusView";
        viewDictionary[ViewIndex.PrepareFightView] = "PrepareFightView";
        viewDictionary[ViewIndex.SettingView] = "SettingView";
        viewDictionary[ViewIndex.CreditView] = "CreditView";
        viewDictionary[ViewIndex.PauseView] = "PauseView";
        viewDictionary[ViewIndex.HelpView] = "HelpView";
        viewDictionary[ViewIndex.SelectModeView] = "SelectModeView";
        viewDictionary[ViewIndex.ShopView] = "ShopView";
        viewDictionary[ViewIndex.RewardView] = "RewardView";
        viewDictionary[ViewIndex.IAPShopView] = "IAPShopView";
        viewDictionary[ViewIndex.TutorialView] = "TutorialView";
        viewDictionary[ViewIndex.UnlockFighterView] = "UnlockFighterView";

        viewPool = PoolManager.Pools["ViewManager"];

        SwitchView(currentViewIndex);
    }

    public static void SwitchPrevious(ViewParams viewParams = null, Action switchAction = null)
    {
        int lastIndex = stackView.Count - 1;
        // The entry is not popped here; _SwitchView pops it because the target equals the last
        // entry.
        ViewIndex lastView = stackView[lastIndex];
        SwitchView(lastView, viewParams, switchAction);
    }

    public static void BackEmptyWithView(ViewIndex viewID, ViewParams viewParams = null, Action switchAction = null)
    {
        // After clearing, _SwitchView pushes the view being left, so the history ends holding just
        // that one entry.
        stackView.Clear();
        SwitchView(viewID, viewParams, switchAction);
    }

    public static void SwitchView(Action switchAction)
    {
        SwitchView(ViewIndex.EmptyView, null, switchAction);
    }

    public static void SwitchView(ViewIndex viewID)
    {
        I._SwitchView(viewID, null, null);
    }

    public static void SwitchView(ViewIndex viewID, Action switchAction)
    {
        I._SwitchView(viewID, null, switchAction);
    }

    public static void SwitchView(ViewIndex viewID, ViewParams viewParams, Action switchAction = null)
    {
        I._SwitchView(viewID, viewParams, switchAction);
    }

    void _SwitchView(ViewIndex viewID, ViewParams viewParams, Action _switchAction)
    {
        // Stopping by name cancels a transition still running; only coroutines started with a
        // string can be stopped this way.
        StopCoroutine("ExecuteWalkIn");
        StopCoroutine("ExecuteWalkOut");

        currentViewIndex = viewID;
        paramSwitchView = viewParams;
        switchAction = _switchAction;

        // Example: stack [Menu], current SelectMode. Switching to Menu pops it, giving [].
        // Switching to Arcade instead pushes SelectMode, giving [Menu, SelectMode].
        if (stackView.Count > 0)
        {
            int endIndex = stackView.Count - 1;
            if (stackView[endIndex] == currentViewIndex)
                stackView.RemoveAt(endIndex);
            else
            {
                if (currentView != null)
                    stackView.Add(currentView.viewID);
            }
        }
        else
        {
            if (currentView != null)
                stackView.Add(currentView.viewID);
        }

        // The first switch has no current view, so it loads without a walk-out.
        if (currentView == null)
            LoadNextView();
        else
            StartCoroutine("ExecuteWalkOut");
    }

    public static void RefreshView()
    {
        I._RefreshView();
    }

    void _RefreshView()
    {
        if (currentView != null)
            currentView.Refresh();
    }
    
    #region Transitions

    #region public methods

    #endregion

    #region private methods

    void LoadNextView()
    {
        // A view spawned but not yet walked in is returned to the pool before a new one is
        // spawned.
        if (nextView != null)
            viewPool.Despawn(nextView.transform);
        nextView = viewPool.Spawn(viewDictionary[currentViewIndex]).GetComponent<View>();
        if (nextView == null)
        {
            Debug.LogError("[ViewManager] Not found " + currentViewIndex.ToString());
            return;
        }

        MoveViewToStandByViewsArea(nextView);

        // Setup runs while the view is still parked off-screen.
        nextView.Setup(paramSwitchView);
        StartCoroutine("ExecuteWalkIn");
    }

    IEnumerator ExecuteWalkIn()
    {
        // Hands the view over: nextView becomes currentView, with its viewID set to the requested
        // index.
        currentView = nextView;
        currentView.viewID = currentViewIndex;
        nextView = null;
        currentView.PreWalkIn();
        MoveViewToCamera(currentView);
        yield return new WaitForSeconds(currentView.WalkIn());
        currentView.WalkedIn();

        // The callback runs only after WalkedIn has finished.
        if (switchAction != null)
            switchAction();
    }

    IEnumerator ExecuteWalkOut()
    {
        currentView.PreWalkOut();
        // Waits the number of seconds WalkOut returns, then a frame after each later step before
        // despawning.
        yield return new WaitForSeconds(currentView.WalkOut());
        currentView.WalkedOut();
        yield return null;
        currentView.SwitchingView();
        yield return null;
        if (currentView != null)
        {
            Texture2D[] arrTexture = currentView.texturesUnloadWhenDestroy;
            for (int i = 0, imax = arrTexture.Length; i < imax; i++)
            {
                if (arrTexture[i] != null)
                    Resources.UnloadAsset(arrTexture[i]);
            }
            viewPool.Despawn(currentView.transform);
        }
        // Cleared so a later switch finds no current view and loads directly.
        currentView = null;
        yield return null;
        UnloadResources();
        LoadNextView();
        yield return null;
    }

    void UnloadResources(bool forceUnload = false)
    {
    }

    /// <summary>
    /// Parents to the manager at unit scale but leaves the view at the off-screen position.
    /// </summary>
    void MoveViewToStandByViewsArea(View view)
    {
        view.transform.SetParent(gameObject.transform);
        view.transform.localScale = Vector3.one;
        view.transform.localPosition = standByPos;
    }

    void MoveViewToCamera(View view)
    {
        view.transform.SetParent(gameObject.transform);
        view.transform.localScale = Vector3.one;
        view.transform.localPosition = originPos;
    }

    #endregion

    #endregion
}
