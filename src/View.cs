using UnityEngine;

/// <summary>
/// Base screen; the ViewManager calls PreWalkIn, WalkIn, WalkedIn on entry and PreWalkOut, WalkOut,
/// WalkedOut, SwitchingView on exit.
/// </summary>
public class View : MonoBehaviour
{
    public ViewIndex viewID = ViewIndex.None;
    /// <summary>
    /// Each non-null entry is unloaded with Resources.UnloadAsset when the view is despawned.
    /// </summary>
    public Texture2D[] texturesUnloadWhenDestroy;

    public virtual void Setup(ViewParams viewParams)
    {

    }

    public virtual void Refresh()
    {

    }
    public void SwitchingView()
    {
    }

    //called right before walking in WalkIn
    public virtual bool PreWalkIn()
    {
        return true;
    }

    //called right before walking out WalkOut
    public virtual bool PreWalkOut()
    {
        return true;
    }

    //called right after walking in WalkIn is totally completed
    public virtual void WalkedIn()
    {
       
    }

    //called when walking out WalkOut is totally completed
    public virtual void WalkedOut()
    {
    }

    //return total time of WalkIn animation, 0f if no animation
    //Important: return total time of animation, no need to call 
    //"yield return new WaitForSeconds(...)" in WalkIn
    public virtual float WalkIn()
    {
        return 0f;
    }

    //return total time of WalkOut animation, 0f if no animation
    //Important: return total time of animation, no need to call 
    //"yield return new WaitForSeconds(...)" in WalkOut
    public virtual float WalkOut()
    {
        return 0f;
    }
}
