/*
 * Runs one play session: Start resets the score and pause state, plays the start clip, shows the
 * stored best score and music choice, and places the boundary bars, lines and marker images from
 * the camera's visible edges. UI buttons then call the public methods for scoring, game over,
 * pause, resume, the four-step guide, music, sharing, rating and scene changes. Overlays that stop
 * play call BrickManager.instance.DeactiveGameObject and raise the canvas sorting order to 2, and
 * ResumeGame and HideGuidePanel undo both. The static instance and flags let other scripts reach
 * this controller, and the best score and music choice persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Shared pause flag: ShowGamePause and ShowGuidePanel set it, and ResumeGame and
    /// HideGuidePanel clear it. Start clears it too, because static fields keep their values when
    /// the scene reloads.
    /// </summary>
    public static bool isGamePause = false;
    /// <summary>
    /// Start resets this to 0, and no other method in this class writes it.
    /// </summary>
    public static int totalGroundHit;
    /// <summary>
    /// Holds the first controller to run Awake, so other scripts can reach it through
    /// GameController.instance.
    /// </summary>
    public static GameController instance;

    [SerializeField] private GameObject barLeft;
    [SerializeField] private GameObject barRight;
    [SerializeField] private GameObject barTop;
    [SerializeField] private GameObject barBottom;
    [SerializeField] private GameObject topLine;
    [SerializeField] private GameObject bottomLine;

    /// <summary>
    /// A running total that updateScore adds to; the game-over panel, SaveBestScore and
    /// ShareGameScore all read it.
    /// </summary>
    private int score;
    [SerializeField] private Text txtScore;
    [SerializeField] private Text txtBestScore;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip audioClip;
    [SerializeField] private AudioClip gameStartClip;

    [SerializeField] private GameObject PanelGameOver;
    [SerializeField] private GameObject PanelPause;
    [SerializeField] private Text txtBestScoreGOV;
    [SerializeField] private Text txtScoreGOV;

    [SerializeField] private Canvas canvas;

    [SerializeField] private GameObject btnMusicOff;
    [SerializeField] private GameObject btnMusicOn;
    [SerializeField] private Text txtMusic;

    [SerializeField] private GameObject imgMass1;
    [SerializeField] private GameObject imgMass2;
    public void Awake()
    {
        // Unity's null check is also true for a destroyed object, so after ReplayGame reloads the
        // scene the new controller replaces the old reference.
        if(instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start () {
        // Resets the per-run state here, since the static fields would otherwise carry over from
        // the previous run.
        audioSource.PlayOneShot(gameStartClip);
        totalGroundHit = 0;
        score = 0;
        isGamePause = false;
        // Concatenating with an empty string turns the int into display text.
        txtBestScore.text = ""+GetBestScore();
        // Exactly one of the two music buttons is shown, so the visible button always matches the
        // stored setting.
        if (GetMusic())
        {
            btnMusicOn.SetActive(true);
            btnMusicOff.SetActive(false);
            txtMusic.text = "MUSIC ON";
        }
        else
        {
            btnMusicOff.SetActive(true);
            btnMusicOn.SetActive(false);
            txtMusic.text = "MUSIC OFF";
        }
        Vector3 pos = barLeft.transform.position;
        // Viewport x 0 is the left screen edge in world space, and subtracting half the bar's
        // width puts its inner edge on that edge. With the edge at -2.8 and a width of 1, the
        // centre lands at -3.3.
        pos.x = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0)).x - barLeft.GetComponent<Renderer>().bounds.size.x / 2;

        barLeft.transform.position = pos;

        Vector3 pos2 = barRight.transform.position;
        // Mirrors the left bar: viewport x 1 is the right edge, and half the bar's width is added
        // to that.
        pos2.x = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x + barRight.GetComponent<Renderer>().bounds.size.x / 2;

        barRight.transform.position = pos2;

        Vector3 pos3 = barTop.transform.position;
        // Uses the world x of the right screen edge as the vertical distance from centre, then
        // adds half the bar's height.
        pos3.y = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x + barTop.GetComponent<Renderer>().bounds.size.y / 2;

        barTop.transform.position = pos3;

        Vector3 pos4 = barBottom.transform.position;
        // The same distance negated, minus half the height, mirrors the top bar below the centre.
        pos4.y = -1 * Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - barBottom.GetComponent<Renderer>().bounds.size.y / 2;

        barBottom.transform.position = pos4;

        Vector3 pos5 = topLine.transform.position;
        // The top line is placed by the same rule as the top bar.
        pos5.y = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x + topLine.GetComponent<Renderer>().bounds.size.y / 2;

        topLine.transform.position = pos5;

        Vector3 pos6 = bottomLine.transform.position;
        // The bottom line is placed by the same rule as the bottom bar.
        pos6.y = -1 * Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - bottomLine.GetComponent<Renderer>().bounds.size.y / 2;

        bottomLine.transform.position = pos6;

        // Compares the screen's aspect ratio to a 720 by 1280 portrait layout. For 1080 by 1920
        // the ratio is 1280·1080/(720·1920) = 1, and for a taller 1080 by 2160 screen it is about
        // 0.89.
        float ratio = 1280f * Screen.width / (720f * Screen.height);

        Vector3 pos7 = imgMass1.transform.position;
        // Puts the marker 1.25 world units beyond the top distance when the ratio is 1, and closer
        // on taller screens.
        pos7.y = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x + 1.25f * ratio;

        imgMass1.transform.position = pos7;

        Vector3 pos8 = imgMass2.transform.position;
        pos8.y = -1 * Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - 1.25f * ratio;

        imgMass2.transform.position = pos8;
    }
	
	// Update is called once per frame
	void Update () {
        // Polled every frame because the hardware back and menu keys arrive as key input, not as
        // UI events.
        CheckBackPressed();
    }

    /// <summary>
    /// Adds the given amount instead of replacing the total; the parameter has the same name as the
    /// field, so this.score picks out the field.
    /// </summary>
    public void updateScore(int score)
    {
        this.score += score;
        txtScore.text = "" + this.score;
    }

    public void SaveBestScore()
    {
        // Writes only on a strict improvement. ShowGameOver shows the new best only if this method
        // ran before it.
        if( score > GetBestScore())
        {
            PlayerPrefs.SetInt("BEST_SCORE", score);
        }
    }

    public int GetBestScore()
    {
        int bestScore = 0;
        try
        {
            // PlayerPrefs.GetInt returns 0 when the key is missing, so a first run shows a best of
            // 0.
            bestScore = PlayerPrefs.GetInt("BEST_SCORE");
        }catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
        return bestScore;
    }

    /// <summary>
    /// The stored value is reversed: 0 means on and 1 means off, so a missing key, which reads as
    /// 0, counts as on.
    /// </summary>
    public void SaveMusic(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefs.SetInt("MUSIC_STATUS", 0);
        }else
        {
            PlayerPrefs.SetInt("MUSIC_STATUS", 1);
        }
    }

    public bool GetMusic()
    {
        try
        {
            // Any stored value other than 1, including the missing-key default, means music is on.
            if (PlayerPrefs.GetInt("MUSIC_STATUS") == 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
        return true;
    }

    public void ShowGameOver()
    {
        // Stops any sound still playing so the game-over clip is heard on its own.
        BrickManager.instance.DeactiveGameObject();

        PanelGameOver.SetActive(true);
        // A sorting order of 2 draws this canvas in front of canvases with a lower order.
        canvas.sortingOrder = 2;

        txtBestScoreGOV.text = "" + GetBestScore();
        txtScoreGOV.text = "" + score;

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        audioSource.PlayOneShot(audioClip);
        
    }

    public void ShowGamePause()
    {
        BrickManager.instance.DeactiveGameObject();

        PanelPause.SetActive(true);
        canvas.sortingOrder = 2;
        
        // A time scale of 0 freezes time-based movement and physics. Setting isGamePause stops
        // CheckBackPressed from calling this again while the key is held.
        Time.timeScale = 0;
        isGamePause = true;
    }

    [SerializeField] private AudioClip guideClip;
    /// <summary>
    /// Indexes the guide image now showing, 0 to 3, and GuideStepClick moves it forward.
    /// </summary>
    private int guideIndex;
    [SerializeField] private GameObject guide1;
    [SerializeField] private GameObject guide2;
    [SerializeField] private GameObject guide3;
    [SerializeField] private GameObject guide4;
    [SerializeField] private GameObject btnGuide;
    /// <summary>
    /// Starts the guide at its first image. Because isGamePause is set, the back key cannot open
    /// the pause panel on top of the guide.
    /// </summary>
    public void ShowGuidePanel()
    {
        BrickManager.instance.DeactiveGameObject();
        
        canvas.sortingOrder = 2;
        isGamePause = true;

        guide1.SetActive(true);
        btnGuide.SetActive(true);
        guideIndex = 0;
        audioSource.PlayOneShot(guideClip);

        guide1.GetComponent<Animator>().Play("zoom_anim");
    }

    public void HideGuidePanel()
    {
        BrickManager.instance.ActiveGameObject();

        // Only guide4 needs hiding, because GuideStepClick has already hidden images 1 to 3 by the
        // time it calls this method.
        guide4.SetActive(false);
        btnGuide.SetActive(false);

        canvas.sortingOrder = 0;

        Time.timeScale = 1;
        isGamePause = false;
    }

    /// <summary>
    /// Each click hides the current image, shows the next one, plays its animation and plays the
    /// click clip. The click at index 3 closes the guide and sets the index back to 0.
    /// </summary>
    public void GuideStepClick()
    {
        if(guideIndex == 0)
        {
            guide1.SetActive(false);
            guide2.SetActive(true);
            guideIndex++;
            guide2.GetComponent<Animator>().Play("swipe_anim");
            audioSource.PlayOneShot(guideClip);
        }else if (guideIndex == 1)
        {
            guide2.SetActive(false);
            guide3.SetActive(true);
            guideIndex++;
            guide3.GetComponent<Animator>().Play("swipe_anim");
            audioSource.PlayOneShot(guideClip);
        }else if (guideIndex == 2)
        {
            guide3.SetActive(false);
            guide4.SetActive(true);
            guideIndex++;
            guide4.GetComponent<Animator>().Play("swipe_anim");
            audioSource.PlayOneShot(guideClip);
        }else if (guideIndex == 3)
        {
            HideGuidePanel();
            guideIndex = 0;
            audioSource.PlayOneShot(guideClip);
        }
    }

    public void ResumeGame()
    {
        // Undoes every step of ShowGamePause, so play continues from the same point.
        BrickManager.instance.ActiveGameObject();
        PanelPause.SetActive(false);
        canvas.sortingOrder = 0;
        Time.timeScale = 1;
        isGamePause = false;
    }

    public void ReplayGame()
    {
        // Non-additive LoadScene finishes on a later frame, so the time scale set on the next line
        // is already 1 when the reloaded scene starts.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Time.timeScale = 1;
    }

    public void ShareGameScore()
    {
        // The share message includes the current run's score.
        string subject = "I got " + score + " score on BRICK BREAKER. Let's play with me!";
        string content = "Download the game on play store at \nhttps://play.google.com/store/apps/details?id=com.zenritec.brickbreaker";

        // Builds an Android send intent through the Java bridge. Any exception, such as running
        // off Android, is only logged, and nothing is shared.
        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            // Call with an AndroidJavaObject return type matches setAction, putExtra and setType,
            // which each return the intent.
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), content);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public void GameRating()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.zenritec.brickbreaker");
    }

    public void GoToHome()
    {
        // Restores normal time, which the pause panel may have set to 0, so the menu scene is not
        // frozen.
        SceneManager.LoadScene("Main");
        Time.timeScale = 1;
    }

    public void SetMusicOn()
    {
        // Saves the choice and then reads it back, so the buttons show what was actually stored.
        SaveMusic(true);
        if (GetMusic())
        {
            btnMusicOn.SetActive(true);
            btnMusicOff.SetActive(false);
            txtMusic.text = "MUSIC ON";
        }
        else
        {
            btnMusicOff.SetActive(true);
            btnMusicOn.SetActive(false);
            txtMusic.text = "MUSIC OFF";
        }
    }

    public void SetMusicOFF()
    {
        SaveMusic(false);
        if (GetMusic())
        {
            btnMusicOn.SetActive(true);
            btnMusicOff.SetActive(false);
            txtMusic.text = "MUSIC ON";
        }
        else
        {
            btnMusicOff.SetActive(true);
            btnMusicOn.SetActive(false);
            txtMusic.text = "MUSIC OFF";
        }
    }

    protected void CheckBackPressed()
    {
        // Runs only on Android, and only while no pause, guide or game-over overlay is open.
        if (Application.platform == RuntimePlatform.Android && !isGamePause && !PanelGameOver.activeSelf)
        {
            // GetKey stays true while the key is held, but the first call sets isGamePause, which
            // blocks the later frames.
            if (Input.GetKey(KeyCode.Escape))
            {
                ShowGamePause();
            }
            else if (Input.GetKey("escape"))
            {
                ShowGamePause();
            }
            else if (Input.GetKey(KeyCode.Menu))
            {
                ShowGamePause();
            }
            else if (Input.GetKey(KeyCode.Home))
            {
                ShowGamePause();
            }
        }
    }
}
