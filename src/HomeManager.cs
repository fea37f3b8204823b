using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Home screen controller: loads saved settings, shows the high score and sound toggle, pulses the
/// play button and hands control to Skillz.
/// </summary>
public class HomeManager : MonoBehaviour {

    public Image imgEffectOn;
    public Image imgEffectOff;

    public SoundManager soundManagerPrefab;
    public static SoundManager soundManager;

    public Text txtHighScore;
    /// <summary>
    /// Lower bound of the play button's pulsing scale; Update adds 0 to 0.1 on top of it.
    /// </summary>
    public static float MIN_SCALE = 1f;

    public Button btnPlay;

    private void Awake()
    {
        Application.targetFrameRate = 60;

        // Saved game info must be read before the sound toggle and high score below are filled
        // from it.
        Global.Create().ReadGameInfo();

        Global.Create().SCENE_ID = 0;
        imgEffectOn.enabled = Global.Create().bEffect;
        imgEffectOff.enabled = !Global.Create().bEffect;

        txtHighScore.text = Global.Create().iScore.ToString();

        // Static so other scripts can play button sounds without holding a reference to this
        // screen.
        soundManager = soundManagerPrefab;
    }

    void Start()
    {
        // Android-only bridge; in the editor or on iOS it is not there, so nothing is called.
        if (Application.platform != RuntimePlatform.Android) return;
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass playerActivity = new AndroidJavaClass("com.skillz.blockblitz.UnityPlayerActivity");
        playerActivity.CallStatic("create", activity);
    }

    void Update () {
        // PingPong of time*0.2 over a 0.1 range gives a scale cycling 1.0 to 1.1 to 1.0 every
        // second at MIN_SCALE 1.
        float scaledSize = MIN_SCALE + Mathf.PingPong (Time.time * 0.2f, 0.1f);
        btnPlay.gameObject.transform.localScale = new Vector3 (scaledSize, scaledSize, scaledSize);
    }

    public void OnClickMultiplayer()
    {
        GameObject splash = GameObject.Find("Canvas").transform.Find("Panel_Splash").gameObject;
        Image imgSplashScreen = splash.GetComponentInChildren<Image>();
        // Blocking raycasts on the splash stops further taps on the home buttons while Skillz
        // starts.
        imgSplashScreen.raycastTarget = true;
        soundManager.PlaySfx(SoundManager.SFX_BUTTON);

        // Restores normal time in case an earlier scene left the game paused with a zero time
        // scale.
        Time.timeScale = 1;
        imgSplashScreen.color = Color.white;

         // Once your user has completed your generic login flow, you can call this static function to launch Skillz.
         // This tells the Skillz SDK to take over UI.
         // The parameter skillzMatchDelegate is your implementation of the callback methods the Skillz SDK will call in response to game events. 
		SkillzCrossPlatform.LaunchSkillz(new MySkillzDelegateStandard()); // call this method to launch Skillz SDK entry point.
    }

    IEnumerator StartSkillz( Image splashImg)
    {
        yield return new WaitForSeconds(1.0f);
        splashImg.color = Color.white;
        yield return new WaitForSeconds(0.3f);

        SkillzCrossPlatform.LaunchSkillz(new MySkillzDelegateStandard()); // call this method to launch Skillz SDK entry point.
    }

    public void OnClickRateus()
    {
        soundManager.PlaySfx(SoundManager.SFX_BUTTON);

        Application.OpenURL("https://itunes.apple.com/app/id1200942200?action=write-review");
    }

    public void OnClickInvite()
    {
        soundManager.PlaySfx(SoundManager.SFX_BUTTON);
    }

    public void OnClickAudio()
    {
        soundManager.PlaySfx(SoundManager.SFX_BUTTON);
        // Toggles and saves before updating the icons so the stored setting and display agree.
        Global.Create().bEffect = !Global.Create().bEffect;
        Global.Create().SaveGameInfo();

        imgEffectOn.enabled = Global.Create().bEffect;
        imgEffectOff.enabled = !Global.Create().bEffect;
        soundManager.UpdateSoundState(Global.Create().bEffect);
    }
}
