/*
 * Plays game audio through one shared instance: looping background music, a fire-streak sound
 * taken from GameManager's AudioSource, and one-shot effects chosen by the SFX_ ids, which index
 * SfxClip directly. Global's bEffect flag gates all playback, and music is also skipped when
 * SCENE_ID is 0. Update handles the Escape/back key as well, sending the app to the background on
 * Android and quitting elsewhere.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static int SFX_POWERBOLT = 1;
	public static int SFX_FIRE = 2;
	public static int SFX_BUTTON = 3;
	public static int SFX_GAMEOVER = 4;
	public static int SFX_GAIN = 5;
	public static int SFX_WATCH = 6;
	public static int SFX_TRASH = 7;
	public static int SFX_GAME_START = 8;
	/// <summary>
	/// Left at the default 0, so it selects SfxClip[0].
	/// </summary>
	public static int SFX_BLOCK;
	public static int SFX_FALLING_PIECES = 9;
	public static int SFX_LIGHTNING = 10;
	private static SoundManager instance;

	public AudioClip[] SfxClip;
	public AudioClip musicClip;
	private AudioSource music;
	private AudioSource firestreak;
	
	private static SoundManager _sharedInstance;
	
	public static SoundManager sharedInstance(){
		return _sharedInstance;
	}
	
	public void Awake(){
		_sharedInstance = this;
		music = gameObject.GetComponent<AudioSource>();
		// firestreak stays null when no GameManager exists at wake-up, which is why the
		// fire-streak methods return early on null.
		if (GameManager.GetInstance != null)
			firestreak = GameManager.GetInstance.gameObject.GetComponent<AudioSource>();
	}
	
	// Use this for initialization
	public void Start () {
		
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				activity.Call<bool>("moveTaskToBack", true);
			}
			else
			{
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// Replaces the source found in Awake and sets it to loop musicClip; playback does not start
	/// here.
	/// </summary>
	public void AddMusic(AudioSource _music)
	{
		music = _music;
		music.clip = musicClip;
		music.loop = true;
	}
	
	public void PlayMusic()
	{
		if( Global.Create().SCENE_ID == 0) // MAIN
			return;

		if(Global.Create().bEffect == true) 
			music.Play();
	}
	
	public void StopMusic()
	{
		if(music.isPlaying)
			music.Stop();
	}
	
	public void PlayFireStreak()
	{
		if(firestreak == null) return;
		
		if(Global.Create().bEffect == true) 
			firestreak.Play();
	}
	
	public void StopFireStreak()
	{
		if(firestreak == null) return;
		
		if(firestreak.isPlaying)
			firestreak.Stop();
	}
	
	public void PlaySfx(int id)
	{	
		if(Global.Create().bEffect == false)
			return;

		float volume = 1.0f;
		// Button clicks play at half volume and SFX_BLOCK (0 unless reassigned) at 0.3; every
		// other id plays at full volume.
		if(id == SFX_BUTTON)
			volume = 0.5f;
		else if(id == SFX_BLOCK)
			volume = 0.3f;
		AudioSource.PlayClipAtPoint(SfxClip[id], transform.position, volume);
	}
	
	public void UpdateSoundState(bool flag)
	{
		if(flag)
			PlayMusic();
		else
			StopMusic();
	}
}
