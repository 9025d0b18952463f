/*
 * Runs the in-level pause menu and scene transitions. Start reapplies the saved audio and
 * control-type preferences written by the menu scene and resets the time scale. Pause and Resume
 * switch the time scale, audio, control canvas and RCC_Camera component together. Next records the
 * following level as current and unlocked, then shares the res path with Restart, which loads
 * scene 1 in the background; MainMenu does the same for scene 0. Both loads pass their
 * AsyncOperation to EndWait through the load field, and EndWait drives the loading bar and allows
 * activation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GamePlay : MonoBehaviour {
    /// <summary>
    /// Static, so the value outlives scene loads; Start sets it to 0 and each Pause call adds one.
    /// </summary>
    public static int counters = 0;
    //GamePlay Side
    [Space(10)]
    [Header("Level Selection GameObjects")]
    public GameObject[] Levels;
    /// <summary>
    /// Paired with Levels by index: element j stands for the level saved under key Level plus (j +
    /// 2), so LockedLevels needs at least as many elements as Levels.
    /// </summary>
    public GameObject[] LockedLevels;

    [SerializeField]
    private GameObject ControlCanvas;
    [SerializeField]
    private Image LoadingBar;
    [SerializeField]
    private Text LoadingBarTex;
    [SerializeField]
    private GameObject Loading;
    public bool Paused;
    /// <summary>
    /// Set by MainMenu and res just before EndWait starts polling it.
    /// </summary>
    AsyncOperation load;

    // Use this for initialization
    void Start ()
    {
        counters = 0;
        //Checking For Audio Settings
        if (PlayerPrefs.GetString("Audio") != "On")
        {
            // A missing Audio key reads as empty, so it also pauses all audio.
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.pause = false;
        }
        // ControlType holds the name of the button pressed in the menu's StoreControl; any value
        // other than Button, Tilt or Steering leaves the RCC_Settings flags as they were.
        if(PlayerPrefs.GetString ("ControlType") == "Button")
        {
            RCC_Settings.Instance.useAccelerometerForSteering = false;
            RCC_Settings.Instance.useSteeringWheelForSteering = false;
        }
        if (PlayerPrefs.GetString("ControlType") == "Tilt")
        {
            RCC_Settings.Instance.useAccelerometerForSteering = true;
            RCC_Settings.Instance.useSteeringWheelForSteering = false;
        }
        if (PlayerPrefs.GetString("ControlType") == "Steering")
        {
            RCC_Settings.Instance.useAccelerometerForSteering = false;
            RCC_Settings.Instance.useSteeringWheelForSteering = true;
        }
        Time.timeScale = 1;
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
    
    void Muteaudio()
    {
        //Mute Motion Sound
        GetComponent<AudioSource>().mute = true;
        //Mute Rest Of Audio
        GameObject AllAudioSources = GameObject.FindGameObjectWithTag("Car").transform.FindChild("All Audio Sources").transform.gameObject;
        for (int i = 0; i < AllAudioSources.transform.childCount; i++)
        {
            AllAudioSources.transform.GetChild(i).transform.GetComponent<AudioSource>().mute = true;
        }
    }

    public void Next()
    {
        //Writing On PlayerPref That Level Was Won
        int LevelNumber = int.Parse(PlayerPrefs.GetString("Level"));
        LevelNumber++;
        PlayerPrefs.SetString("Level", LevelNumber.ToString());
        PlayerPrefs.SetString("Level" + LevelNumber, "Unlocked");
        // Invoke runs on scaled time, so res fires only while Time.timeScale is above zero.
        Invoke("res", 0.1f);
    }
    public void Pause()
    {
        Will_ToAndroid.ShowVideoAD();
        counters++;
        ControlCanvas.SetActive(false);
        Paused = true;
        AudioListener.pause = true;
        // Disables the RCC_Camera on the object tagged MainCamera; focus turns it back on after
        // Resume.
        GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<RCC_Camera>().enabled = false;
        // With the time scale at 0, scaled timers such as Invoke and WaitForSeconds stop until
        // Resume or Restart restores it.
        Time.timeScale = 0;
    }
    public void Locker()
    {
        for (int j = 0; j < Levels.Length; j++)
        {
            // Example: j = 0 checks Level2; an empty value shows the locked entry and anything
            // else the playable one. The two tests are complementary, so exactly one branch runs
            // per level.
            if (PlayerPrefs.GetString("Level" + (j + 2)) == string.Empty)
            {
                LockedLevels[j].SetActive(true);
                Levels[j].SetActive(false);
            }
            if (PlayerPrefs.GetString("Level" + (j + 2)) != string.Empty)
            {
                LockedLevels[j].SetActive(false);
                Levels[j].SetActive(true);
            }
        }
    }
    void focus()
    {
        ControlCanvas.SetActive(true);
        GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<RCC_Camera>().enabled = true;
    }
    public void Resume()
    {
        if (PlayerPrefs.GetString("Audio") != "On")
        {
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.pause = false;
        }
        Paused = false;
        GetComponent<AudioSource>().mute = false;
        // The time scale is restored before Invoke because a scaled delay never elapses at 0;
        // focus then brings back the controls and camera 0.1 s later.
        Time.timeScale = 1;
        Invoke("focus",0.1f);
    }
    public void MainMenu()
    {
        Will_ToAndroid.ShowVideoAD();
        // Restores the time scale first, since the WaitForSeconds in EndWait would never finish
        // while paused.
        Time.timeScale = 1;
        Loading.SetActive(true);
        load = SceneManager.LoadSceneAsync(0);
        load.allowSceneActivation = false;
        StartCoroutine(EndWait());
    }
    void res()
    {
        GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<RCC_Camera>().enabled = true;
        load = SceneManager.LoadSceneAsync(1);
        load.allowSceneActivation = false;
        StartCoroutine(EndWait());
    }
    public void Restart()
    {
        // Needed for the same reason as in MainMenu, and also for the scaled Invoke below.
        Time.timeScale = 1;
        Loading.SetActive(true);
        Invoke("res", 0.1f);
    }

    public void SaveSelectedLevel()
    {
    }

    IEnumerator EndWait()
    {
        yield return new WaitForSeconds(0.3f);
        float percentage = 0.0f;
        // With allowSceneActivation false, progress stops at 0.9 and isDone stays false until
        // activation is allowed. For example, progress 0.45 fills the bar to 0.5 and shows "50%".
        while (!load.isDone)
        {
            // Check if the load has finished
            if (load.progress < 0.9f)
            {
                LoadingBar.fillAmount = load.progress / 0.9f;
                percentage = (load.progress / 0.9f) * 100;
                LoadingBarTex.text = (int)percentage + "%";
            }
            else
            {
                LoadingBar.fillAmount = load.progress / 0.9f;
                percentage = (load.progress / 0.9f) * 100;
                LoadingBarTex.text = 100 + "%";
                load.allowSceneActivation = true;
            }
            yield return null;
        }
        yield return load;
    }
}
