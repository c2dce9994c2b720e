// Stand-in for the AppLovin SDK's rewarded video: the ad service is not rebuilt. A load answers no fill through
// the SDK's own event message to the listener object, no video is ever ready and nothing is shown.
using UnityEngine;

public static class AppLovin
{
    static string listener;

    public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

    public static void InitializeSdk() { }

    public static void LoadRewardedInterstitial()
    {
        GameObject target = listener != null ? GameObject.Find(listener) : null;
        if (target != null) target.SendMessage("onAppLovinEventReceived", "LOADREWARDEDFAILED", SendMessageOptions.DontRequireReceiver);
    }

    public static bool IsIncentInterstitialReady() { return false; }

    public static void ShowRewardedInterstitial() { }
}
