/*
 * Runs one timed round played with three block pieces. Awake resets state from the static game
 * parameters and loads piece shapes from four text assets. It then either shows the tutorial or,
 * after the first play, starts MinuteAnimation, which deals the pieces and launches Counter.
 * Counter ticks iGameTime down once a second, holding while bTutorial or bGamePaused is set, and
 * calls ShowGameOver when time runs out; the end-game button takes the same path. ShowGameOver
 * freezes play, turns leftover trash cans into score, makes pieces and board blocks fall, then
 * hands iScore to GameOverManager and loads the game-over scene.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	//public
	public Sprite[] ColoredSprites;
	
	/// <summary>
	/// Other objects reach this round through this static; Awake sets it.
	/// </summary>
	public static GameManager instance;

	/// <summary>
	/// Round length in minutes; Awake multiplies it by 60, and the value 2 also picks the
	/// two-minute intro sprite and skips the "2 MINUTES LEFT" warning.
	/// </summary>
	public static int TimeGameParam = 2;
	/// <summary>
	/// Trash-can uses per round; 0 hides the whole trash-can UI in Awake.
	/// </summary>
	public static int TrashesGameParam;
	/// <summary>
	/// Together with BoundPiecesMedium and BoundPiecesHard, a cumulative threshold on a 0-99 roll
	/// that picks a piece's difficulty tier.
	/// </summary>
	public static int BoundPiecesEasy;
	public int iGameTime = 180;
	public Text txtTime;
	public Text txtScore;
	public Text txtCntTrashCan;
	public Image imgSoundOn;
	public Image imgSoundOff;

	/// <summary>
	/// This initializer reads the static when the component is built; Awake assigns it again so the
	/// current parameter wins.
	/// </summary>
	public int iTrashCan = TrashesGameParam;

	public Text imgOutOfMoves;
	public Text outOfTime;

	public Image imgTimeBoardWhite;
	public Image imgTimeBoardRed;
	
	public Image imgTrashCan;
	public Image imgTrashCanDisable;

	private Animator trashcanAni;
	public HorizontalLayoutGroup horizontalLayoutGroup;

	public Sprite TwoMinsLeft;
	public Sprite ThreeMinsLeft;
	public Image imgMinute3;
	
	private Animator minute3Ani;
	
	public Camera MainCamera;

	public int iScore;
	
	public bool bGamePaused;
	public bool bTutorial;
	public bool bGameActive;
	public bool bFireStreak;
	public bool bPowerupLastTurn = false;
	
	public int iFireStreak;

	/// <summary>
	/// The score currently shown while ScoreCounter animates toward iScore.
	/// </summary>
	private int iScoreFrom;
	public bool bScoreCounting;
	
	/// <summary>
	/// Indexed as [tier 0-3][shape index], each entry holding the cell coordinates of one shape.
	/// </summary>
	public List<List<List<Vector2>>> dataBlockPiece = new List<List<List<Vector2>>>();	
	private int _iIndexTemp;
	public TextAsset[] arrTextBlockData;

	public Vector3[] blockPiecePos;
	public BlockPiece blockPiecePrefab;
	public BlockPiece[] blockPiece;
	public int iBlockPiece;

	public Canvas canvas;
	public Image imgBoard;

	public Image imgTxtPowerBolt;
	public Image imgTxtFireStreak;

	public Text txtLeftTimePrefab;
	public GameObject TutorialPrefab;

	public SoundManager soundManagerPrefab;
	public static SoundManager soundManager;
	
	public GameObject gameOverOverlay;

	// Use this for initialization
	void Awake ()
	{
		Global.Create().SCENE_ID = 1;
		PowerupText.CNT = 0;
		
		// GetInstance keeps an already set live instance, otherwise finds one in the scene.
		instance = GetInstance;

		// Restores normal speed, since the WaitForSeconds delays in the coroutines run on scaled
		// time.
		Time.timeScale = 1f;

		bGamePaused = false;
		bTutorial = false;
		bGameActive = false;
		bFireStreak = false;

		iFireStreak = 0;

		iTrashCan = TrashesGameParam;
		// With the default of 2 this gives 120 seconds.
		iGameTime = TimeGameParam * 60;

		Debug.Log(iTrashCan + " " + TrashesGameParam);

		iScoreFrom = 0;
		bScoreCounting = false;

		// The layout group is enabled only when the trash-can UI is hidden.
		horizontalLayoutGroup.enabled = (TrashesGameParam == 0);
		if(TrashesGameParam == 0)
		{
			imgTrashCan.gameObject.SetActive(false);
			imgTrashCanDisable.gameObject.SetActive(false);
			txtCntTrashCan.gameObject.SetActive(false);
		}

		imgTrashCanDisable.enabled = false;
		imgTrashCan.enabled = true;

		trashcanAni = imgTrashCan.GetComponent<Animator>();
		UpdateTrashCan();

		soundManager = soundManagerPrefab;
		soundManager.PlayMusic();

		minute3Ani = imgMinute3.GetComponent<Animator>();
		
		// On the first play only the tutorial opens here; pieces and the countdown are not started
		// on this path.
		if(Global.Create().bFirstPlaying)
		{
			ShowTutorial();
		}
		else
		{
			// The coroutine yields for a second before dealing pieces, so
			// ReadBlockPieceDataFromText below has filled dataBlockPiece by then.
			StartCoroutine("MinuteAnimation");
		}

		txtScore.text = iScore.ToString();
		
		UpdateTime();

		imgTimeBoardRed.enabled = false;
		imgTimeBoardWhite.enabled = true;

		ReadBlockPieceDataFromText();

		imgOutOfMoves.enabled = false;
		outOfTime.enabled = false;

		imgSoundOn.enabled = Global.Create().bEffect;
		imgSoundOff.enabled = !Global.Create().bEffect;

	}

	
	/// <summary>
	/// Returns the cached instance, otherwise searches the scene, and yields null when no
	/// GameManager exists.
	/// </summary>
	public static GameManager GetInstance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(GameManager)) as GameManager;
				if (instance == null) {
					return null;
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Redraws the clock and raises the time warnings for exact second counts; it does nothing
	/// while paused.
	/// </summary>
	public void UpdateTime ()
	{			
		if(bGamePaused == true)
		{
			return;
		}

		// Minutes are left out under a minute: 125 shows "2:05", 45 shows ":45".
		txtTime.text = (iGameTime > 59 ? (iGameTime / 60).ToString() : string.Empty) + ":" + (iGameTime % 60).ToString("00");

		// A two-minute round would hit 120 on its first tick, so that warning is skipped for it;
		// likewise the one-minute warning, which also turns the clock red, is skipped for a
		// one-minute round.
		if(iGameTime == 120 && TimeGameParam != 2)
		{
			StartCoroutine("ShowLeftTime","2 MINUTES LEFT");
		}
		else if(iGameTime == 60 && TimeGameParam != 1)
		{
			soundManager.PlaySfx(SoundManager.SFX_WATCH);
			StartCoroutine("ShowLeftTime","1 MINUTE LEFT");
			txtTime.color = Color.red;
			imgTimeBoardRed.enabled = true;
			imgTimeBoardWhite.enabled = false;
		}
		else if(iGameTime == 30)
		{
			soundManager.PlaySfx(SoundManager.SFX_WATCH);
			StartCoroutine("ShowLeftTime","30 SECONDS LEFT");
		}
		else if(iGameTime == 10)
		{
			soundManager.PlaySfx(SoundManager.SFX_WATCH);
			StartCoroutine("ShowLeftTime","10 SECONDS LEFT");
		}
	}

	private void UpdateScore(int score)
	{
		txtScore.text = score.ToString ();
	}

	/// <summary>
	/// Shows the two- or three-minute intro, and after a second plays the start sound, marks the
	/// round active, deals pieces and starts Counter before hiding the intro 1.7 s later.
	/// </summary>
	private IEnumerator MinuteAnimation()
	{
		imgMinute3.sprite = (TimeGameParam == 2 ? TwoMinsLeft : ThreeMinsLeft);
		yield return new WaitForSeconds(1f);
		soundManager.PlaySfx(SoundManager.SFX_GAME_START);

		// Pause and sound buttons do nothing until this is set.
		bGameActive = true;
		CreateBlockPieces();

		StartCoroutine("Counter");

		minute3Ani.SetTrigger((TimeGameParam == 2 ? "Minute2" : "Minute3"));
		yield return new WaitForSeconds(1.7f);
		imgMinute3.enabled = false;		
	}

	/// <summary>
	/// Runs every frame until the object is destroyed, sliding all pieces and board blocks
	/// downward.
	/// </summary>
	private IEnumerator MakeItemFalls()
	{
		PowerupBoardBlinking firestreamBlink = Instantiate(GameBoard.GetInstance.powerupBoardBlinkPrefab[1]);
		firestreamBlink.Create(1);
		
		soundManager.PlayFireStreak();

		while (true)
		{
			// Rebuilt each frame and keyed by rounded world y, so objects on the same row fall
			// together at a speed rerolled every frame; a factor of 0 leaves that row still.
			Dictionary<int, int> speedFactors = new Dictionary<int, int>();

			foreach (var blockPiece in blockPiece)
			{
				// Turns off the piece component's own per-frame callbacks so it no longer responds
				// while falling.
				blockPiece.enabled = false;
				int order = Mathf.RoundToInt(blockPiece.transform.position.y);
				if (!speedFactors.ContainsKey(order))
				{
					speedFactors[order] = UnityEngine.Random.Range(0, 10);
				}
				blockPiece.transform.localPosition += Vector3.down * speedFactors[order] * Time.deltaTime * 200;
			}

			foreach (var block in GameBoard.GetInstance.putBlock.Values)
			{
				var order = Mathf.RoundToInt(block.transform.position.y);
				if (!speedFactors.ContainsKey(order))
				{
					// Rows first seen here get 0-4, half the range of the pieces' 0-9, but a row
					// already keyed by a piece keeps the piece's factor.
					speedFactors[order] = UnityEngine.Random.Range(0, 5);
				}
				block.transform.localPosition += Vector3.down * speedFactors[order] * Time.deltaTime * 200;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Ignored when no uses remain; otherwise spends one, refreshes the count and plays the
	/// animation.
	/// </summary>
	public void TrashCanAction()
	{
		if(iTrashCan == 0)
		{
			return;
		}

		soundManager.PlaySfx(SoundManager.SFX_TRASH);
		
		iTrashCan--;
		UpdateTrashCan();	
		
		StartCoroutine("TrashCanAnimate");
	}


	private IEnumerator TrashCanAnimate()
	{
		trashcanAni.SetTrigger("TrashCan");
		yield return new WaitForSeconds(1f);
		// After the last use the icon swaps to its disabled form and GameBoard's
		// CheckCanPutOtherBlock runs again, since the trash option is now gone.
		if(iTrashCan == 0)
		{
			imgTrashCanDisable.enabled = true;
			imgTrashCan.enabled = false;

			GameBoard.GetInstance.CheckCanPutOtherBlock();
		}
	}

	private void UpdateTrashCan()
	{
		txtCntTrashCan.text = iTrashCan.ToString();
	}

	/// <summary>
	/// Refuses while paused or while a tutorial is already up, then places a fresh TutorialPrefab
	/// at the centre of Panel_Tutorial under the object named "Canvas".
	/// </summary>
	private void ShowTutorial()
	{
		if(bGamePaused || bTutorial)
		{
			return;
		}
		bTutorial = true;
		
		var panelTutorial = GameObject.Find("Canvas").transform.Find("Panel_Tutorial").gameObject;
	
		var objTutorial = Instantiate(TutorialPrefab);
		
		objTutorial.transform.SetParent(panelTutorial.transform);
		objTutorial.transform.localScale = Vector3.one;
		objTutorial.transform.localPosition = new Vector3(0f, 0f);

		panelTutorial.SetActive(true);
	}

	public void OnClickTutorial()
	{
		soundManager.PlaySfx(SoundManager.SFX_BUTTON);
		
		ShowTutorial();
	}

	/// <summary>
	/// The click sound plays even when the pause is refused; pausing sets only bGamePaused, which
	/// halts Counter's countdown, and leaves Time.timeScale alone.
	/// </summary>
	public void OnClickPause()
	{
		soundManager.PlaySfx(SoundManager.SFX_BUTTON);
		
		if(!bGameActive || bTutorial)
		{
			return;
		}
		bGamePaused = true;

		var panelPause = GameObject.Find("Canvas").transform.Find("Panel_Pause").gameObject;
		
		panelPause.SetActive(true);
	}

	public void OnClickSound()
	{
		Debug.Log(soundManager);
		soundManager.PlaySfx(SoundManager.SFX_BUTTON);

		// The setting only changes during active, unpaused play; the new value is saved to
		// PlayerPrefs right away.
		if(!bGameActive || bGamePaused || bTutorial) return;
		
		Debug.Log("**** OnClickSound ****");
		Global.Create().bEffect = !Global.Create().bEffect;
		Global.Create().SaveGameInfo();

		imgSoundOn.enabled = Global.Create().bEffect;
		imgSoundOff.enabled = !Global.Create().bEffect;
		
		soundManager.UpdateSoundState(Global.Create().bEffect);
	}

	public void OnClickClosePause()
	{
		soundManager.PlaySfx(SoundManager.SFX_BUTTON);

		if(!bGameActive)
		{
			return;
		}
		bGamePaused = false;
		
		// GameObject.Find returns only active objects, so this relies on the pause panel being
		// open.
		var panelPause = GameObject.Find("Panel_Pause");
		panelPause.SetActive(false);
	}

	public void OnClickContinue()
	{
		soundManager.PlaySfx(SoundManager.SFX_BUTTON);

		if(!bGameActive)
		{
			return;
		}
		bGamePaused = false;
		Time.timeScale = 1;
		
		var panelPause = GameObject.Find("Panel_Pause");
		panelPause.SetActive(false);
	}

	public void OnClickEndGame()
	{
		soundManager.PlaySfx(SoundManager.SFX_BUTTON);

		if(!bGameActive)
		{
			return;
		}

		if (SkillzCrossPlatform.IsMatchInProgress())
		{
		}

		Time.timeScale = 1;

		var panelPause = GameObject.Find("Panel_Pause");
		panelPause.SetActive(false);

		ShowGameOver();
	}

	/// <summary>
	/// Rolls run 0-99: a roll below BoundPiecesEasy gives tier 0, from there up to
	/// BoundPiecesMedium tier 1, then up to BoundPiecesHard tier 2, otherwise tier 3; with Easy at
	/// 60 and Medium at 100, a roll of 42 gives tier 0 and 75 gives tier 1.
	/// </summary>
	public static int BoundPiecesMedium = 100;
	public static int BoundPiecesHard = 90;

	/// <summary>
	/// Fills one tier per asset from arrTextBlockData[0] to [3], so four assets are needed.
	/// </summary>
	void ReadBlockPieceDataFromText()
	{
		string[] arrDatas;
		for(int i = 1 ; i < 5 ; i ++)
		{
			arrDatas = arrTextBlockData[i - 1].text.Split("\n"[0]);

			List<List<Vector2>> listBlockPieceData = new List<List<Vector2>>();
			foreach (var data in arrDatas)
			{
				if(data == "end")
				{
					break;
				}
				// Each line is a cell count followed by x,y pairs: "2,0,0,1,0" gives (0,0) and
				// (1,0). An empty line adds an empty shape and "end" stops the asset.
				var str = data.Split(","[0]);
				var SubList = new List<Vector2>();
				if (data.Length > 0)
				{
					var cntPiece = int.Parse(str[0]);
					for (int k = 1; k < 2*cntPiece+1; k += 2)
					{
						SubList.Add(new Vector2(int.Parse(str[k]), int.Parse(str[k + 1])));
					}
				}
				listBlockPieceData.Add(SubList);
			}
			dataBlockPiece.Add(listBlockPieceData);
		}
	}
	
	public List<Vector2> GetBlockPiceData(int iPiece, int iIndex)
	{
		return dataBlockPiece[iPiece][iIndex];
	}

	/// <summary>
	/// Each pass shows the time, waits a second, then counts down; from 120 the clock shows 2:00
	/// down to :00 and ends once the count drops below zero.
	/// </summary>
	private IEnumerator Counter()
	{
		while (true)
		{
			UpdateTime();
			yield return new WaitForSeconds(1);

			// While paused or in the tutorial the wait goes on a second at a time and the clock
			// does not run down, so the time and its warnings are not shown again.
			while(bTutorial || bGamePaused)
			{
				yield return new WaitForSeconds(1);
			}

			iGameTime--;
			if (iGameTime < 0)
			{

				if (SkillzCrossPlatform.IsMatchInProgress())
				{
				}
				break;
			}
		}
		outOfTime.enabled = true;

		// Runs only once time has run out; the end-game button reaches ShowGameOver directly.
		ShowGameOver();
	}

	

	/// <summary>
	/// Puts a warning banner at a fixed spot on the board and destroys it 1.2 s later.
	/// </summary>
	private IEnumerator ShowLeftTime(string text)
	{
		Text txtLeftTime = Instantiate(txtLeftTimePrefab);
		txtLeftTime.transform.SetParent(GameBoard.GetInstance.imgBlockBoard.transform);
		txtLeftTime.transform.localPosition = new Vector3(-500f, -284f, 0f);
		txtLeftTime.transform.localScale = Vector3.one;
		
		txtLeftTime.text = text;
		if(text == "You Ran Out Of Time!")
		{
			txtLeftTime.color = Color.red;

			yield return new WaitForSeconds(10f);
		}
		yield return new WaitForSeconds(1.2f);
		Destroy(txtLeftTime.gameObject);
	}

	/// <summary>
	/// Creates three new pieces in slots at x -162, 0 and 162 under imgBoard, each with a tier
	/// rolled as described at BoundPiecesMedium, a random shape from that tier and one of six
	/// colours.
	/// </summary>
	public void CreateBlockPieces()
	{
		blockPiecePos = new Vector3[3];

		blockPiecePos[0] = new Vector3(-162f, -433f, -20f);
		blockPiecePos[1] = new Vector3(0f, -433f, -20f);
		blockPiecePos[2] = new Vector3(162f, -433f, -20f);

		blockPiece = new BlockPiece[3];	

		for(int i = 0; i < 3 ; i ++)
		{
			blockPiece[i] = Instantiate(blockPiecePrefab);
			blockPiece[i].transform.SetParent(GameManager.GetInstance.imgBoard.transform);
			blockPiece[i].originalPos = blockPiecePos[i];

			Debug.Log("BoundPiecesEasy " + BoundPiecesEasy);
			Debug.Log("BoundPiecesMedium " + BoundPiecesMedium);

			var iPiece = GetRandomNumber(0, 100);
			if (iPiece < BoundPiecesEasy)
			{
				iPiece = 0;
			}
			else if (iPiece > BoundPiecesEasy - 1 && iPiece < BoundPiecesMedium)
			{
				iPiece = 1;
			}
			else if (iPiece > BoundPiecesMedium - 1 && iPiece < BoundPiecesHard)
			{
				iPiece = 2;
			}
			else
			{
				iPiece = 3;
			}

			var iIndex = GetRandomNumber(0, dataBlockPiece[iPiece].Count);
			var iColor = GetRandomNumber(0, 6);

			blockPiece[i].UpdateWithPieceData(iPiece, iIndex, i, iColor);
		}

		iBlockPiece = 3;
	}

	/// <summary>
	/// Only in the macOS editor, key A loads the next shape index into each slot at once; a failure
	/// in one slot is caught so the others still update.
	/// </summary>
	void Update ()
	{
		if(Application.platform == RuntimePlatform.OSXEditor)
		{
			if(Input.GetKeyDown(KeyCode.A))
			{
				try
				{
					blockPiece[0].UpdateWithPieceData(0,_iIndexTemp,0,1);
				}catch(Exception)
				{
					
				}

				try
				{
					blockPiece[1].UpdateWithPieceData(1,_iIndexTemp,0,5);
				}catch(Exception){}

				try
				{
					blockPiece[2].UpdateWithPieceData(3,_iIndexTemp,0,2);
				}catch(Exception){}

				_iIndexTemp++;
			}
		}
	}

	/// <summary>
	/// During a Skillz match the Skillz random source is used, otherwise Unity's, whose integer
	/// overload excludes max.
	/// </summary>
	public static int GetRandomNumber(int min = 0, int max = int.MaxValue)
	{
		if (SkillzCrossPlatform.IsMatchInProgress())
		{
			return SkillzCrossPlatform.Random.Range(min, max);
		}
		else
		{
			return UnityEngine.Random.Range(min, max);
		}
	}

	/// <summary>
	/// Redeals all three existing pieces in place with the same tier roll as CreateBlockPieces, so
	/// the pieces must already exist.
	/// </summary>
	public void UpdateBlockPiece()
	{
		for (int i = 0; i < 3; i++)
		{
			var iPiece = GetRandomNumber(0, 100);
			if (iPiece < BoundPiecesEasy)
			{
				iPiece = 0;
			}
			else if (iPiece > BoundPiecesEasy - 1 && iPiece < BoundPiecesMedium)
			{
				iPiece = 1;
			}
			else if (iPiece > BoundPiecesMedium - 1 && iPiece < BoundPiecesHard)
			{
				iPiece = 2;
			}
			else
			{
				iPiece = 3;
			}

			var iIndex = GetRandomNumber(0, dataBlockPiece[iPiece].Count);
			var iColor = GetRandomNumber(0, 6);

			blockPiece[i].UpdateWithPieceData(iPiece, iIndex, i, iColor);
		}

		iBlockPiece = 3;
	}

	/// <summary>
	/// Shows the overlay, after 1.5 s starts the falling pieces, and 0.5 s later starts GameOver,
	/// which waits 1.5 s more before changing scenes.
	/// </summary>
	private IEnumerator CustomGameOver()
	{
		gameOverOverlay.SetActive(true);

		yield return new WaitForSeconds(1.5f);
		
		soundManager.PlaySfx(SoundManager.SFX_FALLING_PIECES);
		StartCoroutine(MakeItemFalls());

		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(GameOver());
	}
	
	public void ShowGameOver()
	{
		// Setting all three flags holds Counter, makes the buttons ignore clicks and blocks the
		// tutorial.
		bGameActive = false;
		bGamePaused = true;
		bTutorial = true;

		GameBoard.GetInstance.DisableFireStreak();

		if (iTrashCan > 0)
		{
			StartCoroutine("HandleRemainTrashCan");
		}
		else
		{
			StartCoroutine(CustomGameOver());
		}
	}

	private IEnumerator HandleRemainTrashCan()
	{
		// Each unused trash can is worth 150 points: two left add 300.
		var iAddScore = 150 * iTrashCan;
		GameBoard.GetInstance.AddScore(new Vector2(-Screen.width/2 + 50, -500f), iAddScore, false);

		iTrashCan = 0;
		UpdateTrashCan();
		yield return new WaitForSeconds(1f);
		StartCoroutine(CustomGameOver());
	}

	private IEnumerator GameOver()
	{
		yield return new WaitForSeconds(1.5f);
		// GameOverManager reads this static in its Awake after the scene loads.
		GameOverManager.score = iScore;
		ReleaseGameObjects();
		SceneManager.LoadScene("GameOverScene");
	}

	/// <summary>
	/// Expects the three pieces from CreateBlockPieces to still exist.
	/// </summary>
	private void ReleaseGameObjects()
	{
		for(int i =0 ; i < 3 ; i ++)
		{
			Destroy(blockPiece[i].gameObject);
		}
		GameBoard.GetInstance.ReleaseGameObjects();
	}

	/// <summary>
	/// Eases the shown score toward iScore, raising the blend by 0.1 every 0.033 s, then sets it
	/// exactly; from 0 toward 1000 the first steps show 100, then 280.
	/// </summary>
	private IEnumerator ScoreCounter()
	{
		bScoreCounting = true;
		var tempPer = 0f;

		while(tempPer < 1f)
		{
			tempPer += 0.1f;

			if(iScoreFrom < iScore)
			{
				iScoreFrom = (int)Mathf.Lerp(iScoreFrom,iScore,tempPer);

				UpdateScore(iScoreFrom);
			}
			
			yield return new WaitForSeconds(0.033f);
		}

		iScoreFrom = iScore;
				UpdateScore(iScoreFrom);
		
		bScoreCounting = false;
	}
}
