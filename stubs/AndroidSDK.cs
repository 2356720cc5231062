// Stand-in for the Android SDK bridge (ads, toasts, the back key, the refill countdown): ads are
// not shown and are reported watched, unless a caller has set unwatchedAds; toasts are logged;
// PressBack is the device's back key.
using System;
using UnityEngine;

public class AndroidSDK
{
    public static AndroidSDK Instance { get; } = new AndroidSDK();

    // Seconds of the undo and drop refill countdowns.
    public int propstime = 30;
    public int unwatchedAds;
    private bool backPressed;

    public void CAll_ShowVideoAd(Action<bool> done) => done(Watch());
    public void CAll_ShowInterstitialAd(Action<bool> done) => done(Watch());
    public void ShowToast(string text) => Debug.Log("toast: " + text);
    public void PressBack() => backPressed = true;

    // True once after the back key is pressed.
    public bool ClickBack()
    {
        bool pressed = backPressed;
        backPressed = false;
        return pressed;
    }

    private bool Watch()
    {
        if (unwatchedAds <= 0) return true;
        unwatchedAds--;
        return false;
    }
}
