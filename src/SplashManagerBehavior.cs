using UnityEngine;

public class SplashManagerBehavior : MonoBehaviour {

    public UITexture splash_texture;
    public float splash_time;

    public Texture ipad_texture;
    public Texture iphone_texture;
    public Texture iphone5_texture;

    AsyncOperation mLoad;
    
	// Use this for initialization
	void Start () {

        // Starts loading the Startup scene in the background but holds activation until the splash
        // time has passed.
        mLoad = Application.LoadLevelAsync("Startup");
        mLoad.allowSceneActivation = false;

        // Height divided by width picks a splash image. Below 1.417 counts as tablet-shaped (4:3
        // is 1.333). Below 1.638 counts as a short phone (3:2 is 1.5). Anything else is tall (16:9
        // is 1.778).
        float AsRat = (float)Screen.height / Screen.width;
        Debug.Log("AsRat " + AsRat);
        if (AsRat < 1.417f)
        {
            Debug.Log("Ipad splash");
            splash_texture.mainTexture = ipad_texture;
        }
        else if (AsRat < 1.638f)
        {
            Debug.Log("Iphone short splash");
            splash_texture.mainTexture = iphone_texture;
        }
        else
        {
            Debug.Log("Iphone tall splash");
            splash_texture.mainTexture = iphone5_texture;
        }

        Invoke("goToStartup", splash_time);
	}

    void goToStartup()
    {
        // Releases the held Startup activation; Startup then loads the menu.
        mLoad.allowSceneActivation = true;
    }
}
