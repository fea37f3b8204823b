/*
 * Keeps settings and the high score in one object that lasts across scene loads, reading and
 * writing them through PlayerPrefs. Create builds the object on first call; its Awake claims the
 * static slot, loads the saved values and survives scene loads, while any later copy destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global : MonoBehaviour {

	static private Global instance = null;

	public bool bFirstPlaying = true;
	public bool bEffect = true;

	public int iScore;

	public int SCENE_ID;

	public static Global Create ()
	{
		if (instance == null)
		{
			var go = new GameObject("Global");
			instance = go.AddComponent<Global>();
		}
		else
		{
			// Later calls still return the existing instance.
			Debug.LogWarning ("Global: Global instance already exists. Create() ignored");
		}
		return instance;
	}

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
			ReadGameInfo();
			DontDestroyOnLoad (this.gameObject);
		}
		else
		{
			Destroy (this.gameObject);
		}
	}
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ReadGameInfo()
	{
		// Missing keys fall back to first play on, sound on and score 0.
		bFirstPlaying = (PlayerPrefs.GetInt("FirstPlaying",1) == 1 ? true : false);
		bEffect = (PlayerPrefs.GetInt("Sound",1) == 1 ? true : false);
		iScore = PlayerPrefs.GetInt("Score",0);
	}

	public void SaveGameInfo()
	{
		PlayerPrefs.SetInt("FirstPlaying",(bFirstPlaying == true ? 1 : 0));
		PlayerPrefs.SetInt("Score",iScore);
		PlayerPrefs.SetInt("Sound",(bEffect == true ? 1 : 0));
	}
}
