// Stand-in for the Unity Ads helper and the ad service it wraps (not the real plug-in or service): always
// ready; showing an ad finishes at once, reporting Finished.
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished,
    }
}

public static class UnityAdsHelper
{
    public static void Initialize()
    {
    }

    public static bool IsReady(string placement = null)
    {
        return true;
    }

    /// <summary>
    /// "Shows" the ad: the callback hears Finished before this returns.
    /// </summary>
    public static void Show(string placement = null, Action<ShowResult> callback = null)
    {
        Debug.Log("Ad shown" + (placement != null ? " (" + placement + ")" : "") + ": finished");
        if (callback != null)
        {
            callback(ShowResult.Finished);
        }
    }
}
