/*
 * Drives the menu scene: it shows the stored music choice, handles the share, rate, play and music
 * buttons, and quits the app when the Android back, menu or home key is pressed. The music setting
 * uses the same PlayerPrefs key and reversed 0/1 values as GameController, so a choice made here
 * carries into the game scene and back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainController : MonoBehaviour {

    [SerializeField] private GameObject btnMusicOff;
    [SerializeField] private GameObject btnMusicOn;
    [SerializeField] private Text txtMusic;
    // Use this for initialization
    void Start () {
        // A game left while paused could still have a time scale of 0, so it is reset before the
        // menu runs.
        Time.timeScale = 1;
        // Exactly one of the two music buttons is shown, matching the stored value.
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
	
	// Update is called once per frame
	void Update () {
        CheckBackPressed();
    }

    /// <summary>
    /// Builds the same Android send intent as the in-game share, without a score. Any exception
    /// from the Java bridge is only logged.
    /// </summary>
    public void ShareGame()
    {
        string subject = "BRICK BREAKER";
        string content = "Download the game on play store at \nhttps://play.google.com/store/apps/details?id=com.zenritec.brickbreaker";

        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), content);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        catch(System.Exception ex){
            Debug.Log(ex.Message);
        }
    }

    public void GameRating()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.zenritec.brickbreaker");
    }

    public void PlayGame()
    {
        // Restores normal time before loading the level, so the new scene does not start frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene("Level1");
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

    /// <summary>
    /// Must use the same key and values as GameController.SaveMusic, 0 for on and 1 for off, or the
    /// two scenes would disagree.
    /// </summary>
    public void SaveMusic(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefs.SetInt("MUSIC_STATUS", 0);
        }
        else
        {
            PlayerPrefs.SetInt("MUSIC_STATUS", 1);
        }
    }

    public bool GetMusic()
    {
        try
        {
            // Any stored value other than 1, including a missing key read as 0, means music is on.
            if (PlayerPrefs.GetInt("MUSIC_STATUS") == 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        return true;
    }

    protected void CheckBackPressed()
    {
        // On Android, holding any of these keys on the menu quits the app instead of opening a
        // pause panel.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Debug.Log("ExitGame");
                Application.Quit();
            }
            else if (Input.GetKey("escape"))
            {
                Debug.Log("ExitGame");
                Application.Quit();
            }
            else if (Input.GetKey(KeyCode.Menu))
            {
                Debug.Log("ExitGame");
                Application.Quit();
            }
            else if (Input.GetKey(KeyCode.Home))
            {
                Debug.Log("ExitGame");
                Application.Quit();
            }
        }
    }
}
