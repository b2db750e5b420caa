/*
 * Stores success and hide callbacks from init. Accepting invokes the success callback then hides,
 * declining only hides, and onHide invokes the hide callback, so init must run first.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using UICoroutines;

public class InviteFriendsPanel : Panel
{
    private Action successCallback;
    private Action onHideCallback;
    public void init(Action callBack, Action onHideCB)
    {
        successCallback = callBack;
        onHideCallback = onHideCB;
    }

    public void doInvites()
    {
        successCallback.Invoke();
        hide(null);
    }

    public void declineInvites()
    {
        hide(null);
    }

    public override void onHide()
    {
        onHideCallback.Invoke();
    }

    public override void onShow()
    {
        
    }
}
