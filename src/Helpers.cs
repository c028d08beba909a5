/*
 * Reads the Android device's ANDROID_ID setting through the current Unity activity's content
 * resolver. It also builds a time-stamped variant by appending the local clock's tick count.
 */
using UnityEngine;

public static class Helpers
{
    public static string uniqueID
    {
        get
        {
            AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");

            var clsSecure = new AndroidJavaClass("android.provider.Settings$Secure");
            var deviceID = clsSecure.CallStatic<string>("getString", objResolver, "android_id");
            return deviceID;
        }
    }

    public static string uniqueID_time
    {
        get
        {
            // Ticks are 100-nanosecond units, so two ids made on the same device differ unless
            // they are created within the same tick.
            return uniqueID + "_" + System.DateTime.Now.Ticks.ToString();
        }
    }
}
