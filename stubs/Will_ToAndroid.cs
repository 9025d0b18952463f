// Stand-in for the Android ad and exit bridge: an ad service, not rebuilt. No ad shows; each call
// prints what would show, and ExitGame quits the application.
using UnityEngine;

public static class Will_ToAndroid
{
    public static void ShowAD()
    {
        Debug.Log("[ad bridge] an ad would show here");
    }

    public static void ShowVideoAD()
    {
        Debug.Log("[ad bridge] a video ad would show here");
    }

    public static void ExitGame()
    {
        Application.Quit();
    }
}

// The bridge's manager object: it is there once it wakes in a scene.
public class Will_GameManager : MonoBehaviour
{
    public static Will_GameManager Instance;

    void Awake()
    {
        Instance = this;
    }
}
