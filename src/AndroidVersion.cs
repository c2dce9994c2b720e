using UnityEngine;

/// <summary>
/// The app's version code as the device reports it, read from the current activity.
/// </summary>
public static class AndroidVersion
{
    public static int GetVersionCode()
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            return activity.Call<int>("getVersionCode");
        }
    }
}
