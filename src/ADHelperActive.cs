/*
 * Drives a Unity menu. Each level button stores its number in the static level_no, shows the
 * loading panel, plays a click and loads the scene whose build index is one above that number.
 * Every frame, Update starts tapManager. It casts a ray from the main camera through a finished
 * touch or mouse release, and reacts to objects named Button-01 to Button-04 by setting a game
 * mode, calling Will_ToAndroid and pulsing the hit object with animateButton. When the object is
 * enabled and Will_GameManager.Instance exists, AdTypeSelect picks which Will_ToAndroid call is
 * made.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public partial class ADHelperActive : MonoBehaviour {
    /// <summary>
    /// Read in OnEnable; an ADType value outside its two switch cases leads to no call.
    /// </summary>
    public ADType AdTypeSelect;
    public GameObject loading_panel;
    public GameObject quit;
    public GameObject Level_selection;
    public AudioClip btn_click;
    public Sprite[] sound_img;
    public GameObject sound_btn;
	private bool volume;
	/// <summary>
	/// Static, so every instance shares it and it keeps its value across scene loads; the level
	/// buttons set it to 1 through 10.
	/// </summary>
	public static int level_no;

    public GameObject[] lockImages;
    public GameObject Selection_panel;
    /// <summary>
    /// Kept as fields: each tapManager run overwrites ray in its input branch before the raycast
    /// reads it, and returns early when there is no input.
    /// </summary>
    RaycastHit hitInfo;
    Ray ray;
    void  Start  ()
    {
    }
    void Update()
    {
        // Reads this frame's tap or click on the 3D buttons.
        StartCoroutine(tapManager());
    }
    void OnEnable()
     {

        
         // OnEnable runs on every activation, so the chosen call repeats each time this object is
         // switched on, not just once.
         if (Will_GameManager.Instance !=null)
         {
             switch (AdTypeSelect)
             {
                 case ADType.广告接口:
                     {
                         Will_ToAndroid.ShowAD();
                         Debug.Log("所挂物体的名字" + this.transform.name + "      展示广告");
                         break;
                     }
                 case ADType.广告视频接口:
                     {
                         Will_ToAndroid.ShowVideoAD();
                         Debug.Log("所挂物体的名字" + this.transform.name + "      视频广告");
                         break;
                     }
               
             }
         }
     }



    /// <summary>
    /// loading runs up to its yield break inside StartCoroutine, so the panel is active before the
    /// load starts. For example, level_no 1 loads build index 2.
    /// </summary>
    public void level_1() {
        level_no = 1;
		StartCoroutine (loading());
        SceneManager.LoadSceneAsync(2);

        AudioSource.PlayClipAtPoint(btn_click, transform.position);

    }

    public void level_2() {
        level_no = 2;
		StartCoroutine (loading());
        SceneManager.LoadSceneAsync(3);

        AudioSource.PlayClipAtPoint(btn_click, transform.position);
    }

    /// <summary>
    /// From level 3 on, the click is played before Application.LoadLevel; level 3 loads index 4 and
    /// level 10 loads index 11.
    /// </summary>
    public void level_3() {
        level_no = 3;
		StartCoroutine (loading());
        
AudioSource.PlayClipAtPoint(btn_click , transform.position);
        Application.LoadLevel(4);
    }
    
    public void level_4()
    {
        level_no = 4;
		StartCoroutine (loading());
        
AudioSource.PlayClipAtPoint(btn_click , transform.position);
        Application.LoadLevel(5);
    }
    
    public void level_5()
    {
        level_no = 5;
		StartCoroutine (loading());
        
AudioSource.PlayClipAtPoint(btn_click , transform.position);
        Application.LoadLevel(6);
    }
    
    public void level_6()
    {
        level_no = 6;
		StartCoroutine (loading());
        
AudioSource.PlayClipAtPoint(btn_click , transform.position);
        Application.LoadLevel(7);
    }
    
    public void level_7()
    {
        level_no = 7;
		StartCoroutine (loading());
        
AudioSource.PlayClipAtPoint(btn_click , transform.position);
        Application.LoadLevel(8);
    }
    
    public void level_8()
    {
        level_no = 8;
		StartCoroutine (loading());
        
AudioSource.PlayClipAtPoint(btn_click , transform.position);
        Application.LoadLevel(9);
    }

    public void level_9()
    {
        level_no = 9;
        StartCoroutine(loading());

        AudioSource.PlayClipAtPoint(btn_click, transform.position);
        Application.LoadLevel(10);
    }

    public void level_10()
    {
        level_no = 10;
        StartCoroutine(loading());

        AudioSource.PlayClipAtPoint(btn_click, transform.position);
        Application.LoadLevel(11);
    }
  
    /// <summary>
    /// Only hides Selection_panel; level_no and the loaded scene stay as they are.
    /// </summary>
    public void Back()
    {
        AudioSource.PlayClipAtPoint(btn_click, transform.position);
        Selection_panel.SetActive(false);   
    }
    IEnumerator loading()
    {
        // Shown while the level loads; the new scene takes it away.
        loading_panel.SetActive(true);
        yield break;
    }
    IEnumerator tapManager()
    {
        // Only the first touch counts, and only in the frame it ends; a touch that ends wins over
        // a mouse release in the same frame.
        if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended)
        {
            ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            yield break;
        }
        if (Physics.Raycast(ray, out hitInfo))
        {
            GameObject objectHit = hitInfo.transform.gameObject;
            // Names must match exactly; a hit on any other object does nothing.
            switch(objectHit.name)
            {
                case "Button-01":
                    // Stored under the PlayerPrefs key gameMode; Button-02 writes CAREER to the
                    // same key.
                    PlayerPrefs.SetString("gameMode", "FREEPLAY");
                    StartCoroutine(animateButton(objectHit));
                    // A new tapManager starts every frame, so this wait does not hold back later
                    // taps; it only delays the end of this run.
                    yield return new WaitForSeconds(1.0f);
                    break;
                case "Button-02":
                    Will_ToAndroid.ShowAD();
                    PlayerPrefs.SetString("gameMode", "CAREER");
                    StartCoroutine(animateButton(objectHit));
                    yield return new WaitForSeconds(1.0f);
                    break;
                case "Button-03":
                    Will_ToAndroid.ShowAD();
                    StartCoroutine(animateButton(objectHit));
                    yield return new WaitForSeconds(1.0f);
                    break;
                // The one-second wait lets the grow phase of the pulse play before ExitGame is
                // called.
                case "Button-04":
                    StartCoroutine(animateButton(objectHit));
                    yield return new WaitForSeconds(1.0f);
                    Will_ToAndroid.ExitGame();
                    break;
            }
        }
    }
    IEnumerator animateButton(GameObject _btn)
    {
        Vector3 startingScale = _btn.transform.localScale;
        Vector3 destinationScale = startingScale * 1.1f;
        float timer = 0.0f;
        // The grow phase takes about one second of frame time. The timer steps before the scale is
        // set and Mathf.SmoothStep clamps t to 0..1, so the last step lands on the target scale.
        // For example, a scale of (1,1,1) grows to (1.1,1.1) and z is left as it is.
        while(timer <= 1.0f)
        {
            timer += Time.deltaTime;
            _btn.transform.localScale = new Vector3(Mathf.SmoothStep(startingScale.x, destinationScale.x, timer), Mathf.SmoothStep(startingScale.y, destinationScale.y, timer), _btn.transform.localScale.z);
            yield return null;
        }

        timer = 0.0f;
        // The last grow step uses a timer above 1, which SmoothStep clamps to 1, so x ends exactly
        // at destinationScale.x. The check then passes, even for a negative scale, and the shrink
        // takes about another second.
        if (_btn.transform.localScale.x >= destinationScale.x)
        {
            while (timer <= 1.0f)
            {
                timer += Time.deltaTime;
                _btn.transform.localScale = new Vector3(Mathf.SmoothStep(destinationScale.x, startingScale.x, timer), Mathf.SmoothStep(destinationScale.y, startingScale.y, timer), _btn.transform.localScale.z);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Pulses a new empty GameObject whose scale starts at (1,1,1) and grows toward (1.1,1.1). Here
    /// the scale is set before the timer steps, so the shrink phase runs only if the last grow step
    /// reached the target x.
    /// </summary>
    IEnumerator playSfx(AudioClip _clip)
    {
        GameObject _btn = new GameObject();
        Vector3 startingScale = _btn.transform.localScale;
        Vector3 destinationScale = startingScale * 1.1f;
        float timer = 0.0f;
        while (timer <= 1.0f)
        {
            _btn.transform.localScale = new Vector3(Mathf.SmoothStep(startingScale.x, destinationScale.x, timer), Mathf.SmoothStep(startingScale.y, destinationScale.y, timer), _btn.transform.localScale.z);
            timer += Time.deltaTime;
            yield return null;
        }

        timer = 0.0f;
        if (_btn.transform.localScale.x >= destinationScale.x)
        {
            while (timer <= 1.0f)
            {
                _btn.transform.localScale = new Vector3(Mathf.SmoothStep(destinationScale.x, startingScale.x, timer), Mathf.SmoothStep(destinationScale.y, startingScale.y, timer), _btn.transform.localScale.z);
                timer += Time.deltaTime;
                yield return null;
            }
        }
    }
}
