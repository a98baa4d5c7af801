using UnityEngine;

namespace Quadris3D
{
    public class Share
    {
        public Share()
        {
        }
        
        public void ShareText() {
            AndroidJavaClass jc = new AndroidJavaClass ("android.content.Intent");
            AndroidJavaObject jo = new AndroidJavaObject ("android.content.Intent");
            // Intent builder calls return the intent itself, hence the AndroidJavaObject return
            // type.
            jo.Call<AndroidJavaObject>("setAction", jc.GetStatic<string>("ACTION_SEND"));
            jo.Call<AndroidJavaObject>("putExtra" , jc.GetStatic<string>("EXTRA_TEXT"), "https://play.google.com/store/apps/details?id=com.alvemex.Quadris3D");
            jo.Call<AndroidJavaObject>("setType","text/plain");
            AndroidJavaClass jc2 = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc2.GetStatic<AndroidJavaObject>("currentActivity");
            // The chooser lets the user pick the target app; the second argument is its title.
            AndroidJavaObject jChooser = jc.CallStatic<AndroidJavaObject>("createChooser", jo,"YO BRO! WANNA SHARE?");
            // Only works on an Android player; UnityPlayer.currentActivity is the running
            // activity.
            currentActivity.Call("startActivity",jChooser);
        }
    }
}
