/*
 * Shows the score handed over in the static score, saves it as the high score when it beats the
 * stored one, and submits it when the player presses submit or after five seconds. Submitting
 * whitens the splash panel and makes it catch clicks, destroys the sound manager, reports the
 * score to Skillz during a match and destroys this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverManager : MonoBehaviour
{
	public Text txtScore;
	public Text txtHighScore;
	
	public SoundManager soundManager;
	
	/// <summary>
	/// Written by GameManager just before it loads this scene, and read in Awake.
	/// </summary>
	public static int score;
	public static GameOverManager instance;

	void Awake ()
	{
		soundManager.PlaySfx(SoundManager.SFX_GAMEOVER);

		instance = this;
		
		UpdateScore();

		//Skillz
		StartCoroutine("AutoSubmit");
	}

	void Start()
	{
		soundManager.PlaySfx(SoundManager.SFX_LIGHTNING);
	}

	// Update is called once per frame
	void Update () {
	
	}

	private IEnumerator AutoSubmit()
	{
		yield return new WaitForSeconds(5f);
		SubmitScore();
	}

	public void UpdateScore()
	{
		if(score > Global.Create().iScore)
		{
			Global.Create().iScore = score;
			Global.Create().SaveGameInfo();
		}
		txtHighScore.text = Global.Create().iScore.ToString();
		// Goes through instance, which Awake set earlier in the same call.
		instance.txtScore.text = score.ToString();
	}

	public void OnClickSubmit()
	{
		Debug.Log("**** OnClickSubmit ****");
		soundManager.PlaySfx(SoundManager.SFX_BUTTON);
		
		//Skillz
		StopCoroutine("AutoSubmit");
		
		SubmitScore();
	}
	
	public void SubmitScore()
	{
		var panelSplash = GameObject.Find("Canvas").transform.Find("Panel_Splash").gameObject;
		var splashImg = panelSplash.GetComponentInChildren<Image>();
		splashImg.raycastTarget = true;
		
		splashImg.color = Color.white;
		
		Destroy(soundManager.gameObject);
		if (SkillzCrossPlatform.IsMatchInProgress())
		{
			SkillzCrossPlatform.ReportFinalScore(score);
		}
		Destroy(gameObject);
	}
	
	
	/// <summary>
	/// The same submission as SubmitScore, but after a one-second wait and a further 0.3 s once the
	/// splash turns white.
	/// </summary>
	private IEnumerator StartSkillz(Image splashImg)
	{
		//Wait for load
		yield return new WaitForSeconds(1f);
		
		//Black -> light
		splashImg.color = Color.white;

		yield return new WaitForSeconds(0.3f);
		
		Destroy(soundManager.gameObject);
		if (SkillzCrossPlatform.IsMatchInProgress())
		{
			SkillzCrossPlatform.ReportFinalScore(score);
		}
		Destroy(gameObject);
	}
}
