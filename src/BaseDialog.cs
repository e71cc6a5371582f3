/*
 * Base for pooled dialogs. DialogManager calls Setup with parameters, then WalkIn, and calls
 * WalkOut when hiding.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseDialog : CachedMonoBehaviour
{
    public DialogIndex dialogID = DialogIndex.None;
    public List<Texture2D> texturesUnloadWhenDestroy;

    protected RectTransform contentRect;

    void Awake()
    {
        // Needs a child named "Content"; without it, Find returns null and GetComponent throws.
        contentRect = transform_.Find("Content").GetComponent < RectTransform >();
    }

    public virtual void Setup(DialogParams dialogParams)
    {

    }

    public virtual void WalkIn()
    {

    }

    public virtual void WalkOut()
    {

    }
    
}
