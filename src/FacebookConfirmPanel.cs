/*
 * Shows a confirmation panel that runs a stored callback on yes. Either answer hides the panel
 * with a reversed tween and records in PlayerPrefs that the question was asked.
 */
using System;
using UnityEngine;

public class FacebookConfirmPanel : MonoBehaviour
{
    [SerializeField]
    private UITweener tween;
    [SerializeField]
    private GameObject col;

    private Action onYes;

    public void YesPressed()
    {
        onYes();
        Close();
        SetAsked();
    }

    public void NoPressed()
    {
        Close();
        SetAsked();
    }

    public void Open(Action onYes)
    {
        gameObject.SetActive(true);
        tween.PlayForward();
        col.SetActive(true);
        this.onYes = onYes;
    }

    public void Close()
    {
        col.SetActive(false);
        tween.PlayReverse();
        // The panel is deactivated only once the reverse tween finishes, so the closing animation
        // stays visible.
        EventDelegate.Add(tween.onFinished, () => { gameObject.SetActive(false); }, true);
    }

    private void SetAsked()
    {
        PlayerPrefs.SetInt("facebook_permissions_asked", 1);
        PlayerPrefs.Save();
    }
}
