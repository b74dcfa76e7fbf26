using UnityEngine;

/// <summary>
/// Stops the screen from dimming during play, because steering comes from tilt rather than touch.
/// </summary>
public static class KeepAwakeScript
{

    /// <summary>
    /// Sets the device to never sleep. This is important to use when the player is 
    /// tilting the device.
    /// </summary>
    public static void KeepAwake()
    {
        // Never sleep!
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        /*
         * On Android, this is much more complicated. On startup, a native 
         * activity is created and it runs a seperate UI Thread. The only 
         * thread that is allowed to change windows or interact with the UI 
         * is this seperate UI thread. This code requests the UI thread to 
         * run to do the window manipulation seen in the code below under the 
         * private runOnUiThread() function.
         */
        using (AndroidJavaClass unity = new AndroidJavaClass
            ("com.unity3d.player.UnityPlayer"))

        using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>
            ("currentActivity"))

        // Window flags may only be changed on the Android UI thread, so the work is posted there.
        activity.Call("runOnUiThread", new AndroidJavaRunnable
            (runOnUiThread));
    }

    /// <summary>
    /// This is needed because on Android a native activity is created when the 
    /// game loads. The program runs on a seperate UI Thread from the game, and 
    /// you can only change UI from that thread, so we must make the program 
    /// keep awake from that thread. </summary>
    static void runOnUiThread()
    {
        // get the Unity context
        using (AndroidJavaClass unity = new AndroidJavaClass
               ("com.unity3d.player.UnityPlayer"))

        using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>
               ("currentActivity"))

        using (AndroidJavaObject window = activity.Call<AndroidJavaObject>
               ("getWindow"))

        {
            // Runs on the Android UI thread, where changing window flags is allowed.
            window.Call("addFlags", 128);
            // 128 is LayoutParams.FLAG_KEEP_SCREEN_ON
        }
    }

}
