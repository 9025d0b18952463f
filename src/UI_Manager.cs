/*
 * Drives the main-menu scene: the sound toggle, car selection and purchase, level and control
 * selection, coin rewards and the hand-off to the gameplay scene. Progress lives in PlayerPrefs:
 * Coins, Audio, SelectedVehicle, one Vehicle key per bought car and one Level key per unlocked
 * level, plus the chosen Level and ControlType that GamePlay reads after StoreControl loads scene
 * 1. Start loads the saved car index, then Locker and CarsLocker turn those keys into visible
 * locked or unlocked entries. The select button's label doubles as state: CarsLocker writes Select
 * or Buy, and Update and SaveSelectedVehicleAndAds branch on it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using FuzzyString;
using DG.Tweening;

public enum ADType
{
    广告接口,
    退出接口,
    广告视频接口
}
public class UI_Manager : MonoBehaviour
{
    //Menu Side
    [Space(10)]
    [Header("Menu GameObjects")]
    [SerializeField]
    private GameObject StartLoading;
    [SerializeField]
    private GameObject MainMenu;
    [SerializeField]
    private GameObject CarSelection;
    [SerializeField]
    private GameObject CarParchasePanel;
    [SerializeField]
    private GameObject LevelSelection;
    [SerializeField]
    private GameObject ControlSelection;
    [SerializeField]
    private GameObject ExitMenu;
    [SerializeField]
    private GameObject StoreMenu;
    [SerializeField]
    private GameObject EndLoading;
    [SerializeField]
    private GameObject Scroller;
    [SerializeField]
    private GameObject Sound;
    [SerializeField]
    private Image LoadingBar;
    [SerializeField]
    private Text LoadingBarTex;
    [SerializeField]
    private Sprite On;
    [SerializeField]
    private Sprite Off;

    [Space(10)]
    [Header("Car Selection GameObjects")]
    [SerializeField]
    private int CurrentActiveCarIndex;
    [SerializeField]
    private GameObject LockIcon;
    [SerializeField]
    private GameObject SelectButton;
    [SerializeField]
    private Text StoreHeading;
    [SerializeField]
    private Text InfoText;
    [SerializeField]
    private Text Coins;
    [SerializeField]
    private Text Price;
    [SerializeField]
    private Text DiscriptionText;
    [SerializeField]
    private GameObject[] AdsResult; 
    [SerializeField]
    private GameObject[] Cars;

    [Space(10)]
    [Header("Level Selection GameObjects")]
    [SerializeField]
    private GameObject[] Levels;
    /// <summary>
    /// Paired with Levels by index, as read in Locker.
    /// </summary>
    [SerializeField]
    private GameObject[] LockedLevels; 

    AsyncOperation load;

    // Use this for initialization
    void Start ()
    {
        //Inital TimeScale
        Time.timeScale = 1;
        //Car Information
        InfoText.text = (CurrentActiveCarIndex + 1) + "- " + Cars[CurrentActiveCarIndex].name;
        //Checking If First Time Player Is PLaying Giving Player 100 Free Coins. 
        if(PlayerPrefs.GetString("FirstTime") == string.Empty )
        {
            PlayerPrefs.SetString("Audio", "On");
            PlayerPrefs.SetInt("Coins", 100);
            PlayerPrefs.SetString("FirstTime", "False");
        }
        //Checking If Auduio Setting Are Turned On
        if (PlayerPrefs.GetString("Audio") == "On")
        {
            Sound.GetComponent<Image>().sprite = On;
            Sound.GetComponentInChildren<Text>().text = "Sound On";
            GetComponent<AudioSource>().mute = false;
            AudioListener.pause = false;
        }
        else
        {
            GetComponent<AudioSource>().mute = true;
            Sound.GetComponent<Image>().sprite = Off;
            Sound.GetComponentInChildren<Text>().text = "Sound Off";
            AudioListener.pause = true;
        }
        // StartWait runs up to its first yield right now and finishes on a later frame, after the
        // lines below have run.
        StartCoroutine(StartWait());
        //Checkig To Retrive User Vehicle
        CurrentActiveCarIndex = PlayerPrefs.GetInt("SelectedVehicle");
        HideInactiveCarsAndShowActiveOnly();
        Locker();
        CarsLocker();
        if (CurrentActiveCarIndex == 0)
        {
            InfoText.text = string.Empty;
        }
    }

    public void AudioControl()
    {
        // The pressed button's label is the toggle state, so it must read exactly "Sound On" for
        // the mute branch; any other label turns sound on. The choice is saved under Audio for the
        // gameplay scene.
        if(EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Text>().text == "Sound On")
        {
            GetComponent<AudioSource>().mute = true;
            Sound.GetComponentInChildren<Text>().text = "Sound Off";
            Sound.GetComponent<Image>().sprite = Off;
            AudioListener.pause = true;
            PlayerPrefs.SetString("Audio", "Off");
        }
        else
        {
            Sound.GetComponentInChildren<Text>().text = "Sound On";
            Sound.GetComponent<Image>().sprite = On;
            AudioListener.pause = false;
            GetComponent<AudioSource>().mute = false;
            PlayerPrefs.SetString("Audio", "On");
        }
    }
    // Update is called once per frame
    void Update ()
    {

        if(MainMenu.activeInHierarchy)
        {
            // Refreshed every frame while the menu is visible, so coins added by AddCoins or spent
            // in UnlockViaCoin show up without further calls.
            GameObject.FindGameObjectWithTag("Coin").GetComponent<Text>().text = PlayerPrefs.GetInt("Coins", 0).ToString();
        }

        if (CarSelection.activeInHierarchy)
        {
            // Select means the current car is usable, so the unlock hint written by
            // HideInactiveCarsAndShowActiveOnly is cleared each frame.
            if (SelectButton.transform.FindChild("Text").GetComponent<Text>().text == "Select")
            {
                InfoText.text = string.Empty;
            }
            // Example with 10 cars: index 9 hides Next and index 0 hides Previous, matching the
            // bounds that Next and Previous enforce.
            if (CurrentActiveCarIndex >= Cars.Length -1)
            {
                CarSelection.transform.FindChild("Next").gameObject.SetActive(false);
            }
            else
            {
                CarSelection.transform.FindChild("Next").gameObject.SetActive(true);
            }

            if(CurrentActiveCarIndex <= 0)
            {
                CarSelection.transform.FindChild("Previous").gameObject.SetActive(false);
            }
            else
            {
                CarSelection.transform.FindChild("Previous").gameObject.SetActive(true);
            }
        }
        //Exit Handler
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
    }

    public void HideInactiveCarsAndShowActiveOnly()
    {
        // Deactivates every other car and activates the current one, so one model is visible; the
        // index must lie within Cars.
        for (int i = 0 ; i < Cars.Length; i++)
        {
            if (i != CurrentActiveCarIndex)
            {
                Cars[i].SetActive(false);
            }
        }
        Cars[CurrentActiveCarIndex].SetActive(true);
        // Only indices 1 to 4 have hint text; the other cars show none.
        if (CurrentActiveCarIndex == 0 || CurrentActiveCarIndex > 4)
        {
            InfoText.text = string.Empty;
        }
        if (CurrentActiveCarIndex == 1)
        {
            InfoText.text = "通过关卡3可以使用";
        }
        if (CurrentActiveCarIndex == 2)
        {
            InfoText.text = "通过关卡4可以使用";
        }
        if (CurrentActiveCarIndex == 3)
        {
            InfoText.text = "通过关卡5可以使用";
        }
        if (CurrentActiveCarIndex == 4)
        {
            InfoText.text = "通过关卡6可以使用";
        }
    }

    void CarsLocker()
    {
        //First Time Running 
        if (CurrentActiveCarIndex == 0)
        {
            SelectButton.transform.FindChild("Text").GetComponent<Text>().fontSize = 20;
            SelectButton.transform.FindChild("Text").GetComponent<Text>().text = "Select";
            LockIcon.SetActive(false);
        }
        // For car i from 1, an empty Vehicle key such as Vehicle3 gives the Buy label at size 15
        // with the lock icon, and the second loop gives Select once UnlockViaCoin has written the
        // key. Only the pass where i equals the current index can match.
        for (int i = 1; i < Cars.Length; i++)
        {
            //First Time And Locking The Cars For First Play.
            if (CurrentActiveCarIndex == i && PlayerPrefs.GetString("Vehicle" + i) == string.Empty)
            {
                SelectButton.transform.FindChild("Text").GetComponent<Text>().fontSize = 15;
                SelectButton.transform.FindChild("Text").GetComponent<Text>().text = "Buy";
                LockIcon.SetActive(true);
            }
        }
        for (int i = 1; i < Cars.Length; i++)
        {
            //Unlocking The Cars That Were Purchased.
            if (CurrentActiveCarIndex == i && PlayerPrefs.GetString("Vehicle" + i) != string.Empty)
            {
                SelectButton.transform.FindChild("Text").GetComponent<Text>().fontSize = 20;
                SelectButton.transform.FindChild("Text").GetComponent<Text>().text = "Select";
                LockIcon.SetActive(false);
            }
        }
    }
 

    public void Next()
    {
        // Stops at the last car, so extra presses only rerun the refresh below.
        if (CurrentActiveCarIndex < Cars.Length - 1)
        {
            CurrentActiveCarIndex++;
        }
        //Car Locker 
        CarsLocker();
        HideInactiveCarsAndShowActiveOnly();
    }

    public void Previous()
    {
        if (CurrentActiveCarIndex > 0)
        {
            CurrentActiveCarIndex--;
        }
        //Car Locker 
        CarsLocker();
        HideInactiveCarsAndShowActiveOnly();
    }

    void Locker()
    {
        // Level j in the arrays maps to key Level plus (j + 2), so j = 0 reads Level2. An empty
        // value shows the locked entry and anything else the playable one, and exactly one branch
        // runs.
        for (int j = 0; j < Levels.Length; j++)
        {
            if (PlayerPrefs.GetString("Level" + (j+2)) == string.Empty)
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

    public void FinalDiscriptionCoin()
    {
        // The exact price is enough: 100 coins against a price of 100 leaves 0. The texts must hold
        // integers or int.Parse throws.
        if (int.Parse(Coins.text) - int.Parse(Price.text) >= 0)
        {
            // Example: Coins 250 and Price 200 report a remaining credit of 50; Coins 150 against
            // the same price falls to Not Enough Credit.
            DiscriptionText.text = "Your Current Credit Is " + Coins.text + "\n\rYou want to purchase " + Cars[CurrentActiveCarIndex].name + " for " + Price.text + "\n\r Your Remainig Credit Will Be " +  (int.Parse(Coins.text)-int.Parse(Price.text));
        }
        else
        {
            DiscriptionText.text = "Not Enough Credit";
        }
    }

    public void FinalDiscriptionIAP()
    {
        DiscriptionText.text = "\n\rYou want to purchase " + Cars[CurrentActiveCarIndex].name + " for  Rs 100/- ";
    }

    void CoinInfoAndPrice()
    {
        // Coins comes from the saved balance, 0 if missing. Price is 100 per step for indices 1 to
        // 8 (index 3 costs 300) and 1000 for index 9. Any other index leaves Price showing its
        // previous text.
        StoreHeading.text = "Store - " + Cars[CurrentActiveCarIndex].name;
        Coins.text = PlayerPrefs.GetInt("Coins").ToString();
        if (CurrentActiveCarIndex == 1)
        {
            Price.text = "100";
        }
        if (CurrentActiveCarIndex == 2)
        {
            Price.text = "200";
        }
        if (CurrentActiveCarIndex == 3)
        {
            Price.text = "300";
        }
        if (CurrentActiveCarIndex == 4)
        {
            Price.text = "400";
        }
        if (CurrentActiveCarIndex == 5)
        {
            Price.text = "500";
        }
        if (CurrentActiveCarIndex == 6)
        {
            Price.text = "600";
        }
        if (CurrentActiveCarIndex == 7)
        {
            Price.text = "700";
        }
        if (CurrentActiveCarIndex == 8)
        {
            Price.text = "800";
        }
        //Super Car
        if (CurrentActiveCarIndex == 9)
        {
            Price.text = "1000";
        }
    }

    public void SaveSelectedVehicleAndAds()
    {
        Debug.Log("Ok");
        // A locked car is not saved: while the button reads "Buy", the store panel opens instead.
        if (SelectButton.transform.FindChild("Text").GetComponent<Text>().text == "Select")
        {
            //Saving The Current Selected Vehicle
            PlayerPrefs.SetInt("SelectedVehicle", CurrentActiveCarIndex);
            //Menu Load
            CarSelection.SetActive(false);
            LevelSelection.SetActive(true);
        }
        else if (SelectButton.transform.FindChild("Text").GetComponent<Text>().text == "Buy")
        {
            CarParchasePanel.SetActive(true);
            // Fills the Coins and Price texts that FinalDiscriptionCoin and UnlockViaCoin read, so
            // it must run before either is used; any label other than Select or Buy changes
            // nothing.
            CoinInfoAndPrice();
        }
    }

    public void UnlockViaCoin()
    {
        // The exact price is enough, as in FinalDiscriptionCoin.
        if(int.Parse(Coins.text) - int.Parse(Price.text)  >= 0)
        {
            // The new balance comes from the displayed Coins text, which CoinInfoAndPrice copied
            // from PlayerPrefs. Example: 300 coins buying car 2 at 200 saves 100 and writes
            // Vehicle2 = Unlocked, and CarsLocker then switches the button to Select.
            PlayerPrefs.SetInt("Coins", int.Parse(Coins.text) - int.Parse(Price.text));
            PlayerPrefs.SetString("Vehicle" + CurrentActiveCarIndex, "Unlocked");
            //Unlock Car List
            CarsLocker();
            // Turning the popup off before on enables it again, so it restarts even if it is
            // already showing; its controller is the Resources asset NoInternet.
            AdsResult[2].SetActive(false);
            AdsResult[2].GetComponent<Animator>().runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("NoInternet");
            AdsResult[2].SetActive(true);
            CarParchasePanel.SetActive(false);
        }
        else
        {
            CarParchasePanel.SetActive(false);
            AdsResult[1].SetActive(false);
            AdsResult[1].GetComponent<Animator>().runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("NoInternet");
            AdsResult[1].SetActive(true);
        }
    }
    public void SaveSelectedLevel()
    {
        // The pressed button's name becomes the current level, and GamePlay.Next parses it with
        // int.Parse, so level buttons need numeric names.
        PlayerPrefs.SetString("Level" , EventSystem.current.currentSelectedGameObject.name);
        LevelSelection.SetActive(false);
        ControlSelection.SetActive(true);
    }

    public void Exit()
    {
        Will_ToAndroid.ExitGame();
    }


    public void WatchAd_GetCoins()
    {
        // When offline, popup 0 is shown and nothing is granted. Otherwise popup 2 restarts and
        // AddCoins(50) begins in the same frame as the Will_ToAndroid.ShowVideoAD call.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AdsResult[0].SetActive(false);
            AdsResult[0].GetComponent<Animator>().runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("NoInternet");
            AdsResult[0].SetActive(true);
        }
        else
        {
            Will_ToAndroid.ShowVideoAD();
            AdsResult[2].SetActive(false);
            AdsResult[2].SetActive(true);
            StartCoroutine(AddCoins(50));
        }
    }

    public void StoreControl() //Load Level
    {
        // The button name is stored as ControlType; GamePlay.Start acts only on Button, Tilt and
        // Steering.
        PlayerPrefs.SetString("ControlType", EventSystem.current.currentSelectedGameObject.name);
        ControlSelection.SetActive(false);
        //Frist Loading Screen  
        EndLoading.SetActive(true);
        // Scene 1 loads in the background with activation held, and EndWait releases it once
        // progress reaches 0.9.
        load = SceneManager.LoadSceneAsync(1);
        load.allowSceneActivation = false;
        StartCoroutine(EndWait());

    }

    void OnApplicationQuit()
    {

        // Only the day of the month, 1 to 31, is stored under Last.
        PlayerPrefs.SetInt("Last", System.DateTime.Now.Day);
    }

    private void OnApplicationPause()
    {
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void RateUS()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Setting Rate to Hide makes StartWait skip its random branch on later launches;
            // nothing is written while offline.
            PlayerPrefs.SetString("Rate" , "Hide");
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
        }
    }

    IEnumerator AddCoins(int AddCoins)
    {
        //Initial Coin Amount
        int number_of_coins = PlayerPrefs.GetInt("Coins", 0);
        //Counter 
        int Total = number_of_coins + AddCoins;
        // Adds one coin per step and saves each step, so an interrupted run keeps the coins
        // counted so far. Example: 100 plus 50 takes 50 steps, each waiting at least 0.01 s and at
        // least one frame.
        while (number_of_coins < Total)
        {
            number_of_coins++;
            PlayerPrefs.SetInt("Coins", number_of_coins);
            GameObject.FindGameObjectWithTag("Coin").GetComponent<Text>().text = PlayerPrefs.GetInt("Coins", 0).ToString();
            yield return new WaitForSeconds(0.01f);
        }
    }

    IEnumerator StartWait()
    {
        StartLoading.SetActive(true);
        MainMenu.SetActive(true);
        Scroller.SetActive(true);
        // Yields for at least one frame, so StartLoading is shown before it is hidden below.
        yield return new WaitForSeconds(0.0001f);
        if (PlayerPrefs.GetString("Audio") != "On")
        {
            GetComponent<AudioSource>().mute = true;
        }
        else
        {
            GetComponent<AudioSource>().mute = false;
        }
        StartLoading.SetActive(false);
        if (PlayerPrefs.GetString("Rate") == string.Empty)//如果玩家已经点击追评则不显示
        {
            // Random.Range on integers excludes the upper bound, so it returns 5 to 99. 47 of
            // those 95 values are even, so this branch runs a little under half the time.
            if (UnityEngine.Random.Range(5, 100) % 2 == 0)
            {
                if (PlayerPrefs.GetString("NotFirst") == string.Empty)//首次显示
                {
                    MainMenu.SetActive(true);
                    GameObject.FindGameObjectWithTag("Coin").GetComponent<Text>().text = PlayerPrefs.GetInt("Coins", 0).ToString();
                    PlayerPrefs.SetString("NotFirst", "23");
                }
                else
                {
                    StoreMenu.SetActive(true);//已经显示过了，显示商店界面！
                }

            }
            else
            {
                MainMenu.SetActive(true);
                //Top Coins
                GameObject.FindGameObjectWithTag("Coin").GetComponent<Text>().text = PlayerPrefs.GetInt("Coins", 0).ToString();
            }

        }
        else
        {
            MainMenu.SetActive(true);
            //Top Coins
            GameObject.FindGameObjectWithTag("Coin").GetComponent<Text>().text = PlayerPrefs.GetInt("Coins", 0).ToString();
        }
    }
    IEnumerator EndWait()
    {
        // Same loading loop as in GamePlay. For example, progress 0.9 fills the bar, shows 100%
        // and allows activation, after which isDone turns true and the loop ends.
        yield return new WaitForSeconds(0.3f);
        float percentage = 0.0f;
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
