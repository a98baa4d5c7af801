/*
 * Opens Android's share chooser with a fixed plain-text message. Unity's Java bridge builds a send
 * intent and starts it from the current Unity activity.
 */
using UnityEngine;

namespace Quadris3D
{
    public class Share
    {
        public Share()
        {
        }
        
        public void ShareText() {
            AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
            AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent");
            // The Intent setters return the intent itself, hence the generic Call; the returned
            // object is not used.
            intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intent.Call<AndroidJavaObject>("putExtra" , intentClass.GetStatic<string>("EXTRA_TEXT"), "https://play.google.com/store/apps/details?id=com.alvemex.Quadris3D");
            intent.Call<AndroidJavaObject>("setType","text/plain");
            AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent,"YO BRO! WANNA SHARE?");
            currentActivity.Call("startActivity",chooser);
        }
    }
}
