/*
 * Parameter types passed to dialog Setup; each dialog casts to the type it expects.
 */
using UnityEngine;

public class DialogParams
{
}

public class MessageDialogParams : DialogParams
{
    public string msg;
}

public class BuyZeniDialogParams : DialogParams
{
    public int zeni;
}
