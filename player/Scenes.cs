// The engine's part, not the game's: builds in code the three scenes and the prefabs that the
// scene files of the game would hold, with blank placeholder art and sounds.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		SceneManager.Register("MainMenu", MainMenu);
		SceneManager.Register("GameScene", GameScene);
		SceneManager.Register("GameOverScene", GameOverScene);
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static Image Img(string name, Transform parent, float x = 0, float y = 0) => Make(name, parent, x, y).AddComponent<Image>();

	static Text Txt(string name, Transform parent, float x = 0, float y = 0, string text = "")
	{
		var label = Make(name, parent, x, y).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject Btn(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
	{
		var go = Make(name, parent, x, y);
		go.AddComponent<Button>().onClick.AddListener(onClick);
		return go;
	}

	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static Camera Camera() => new GameObject("Main Camera").AddComponent<Camera>();

	static Transform Canvas()
	{
		var go = Make("Canvas");
		go.AddComponent<Canvas>();
		go.AddComponent<CanvasScalerSetter>().canvasScaler = go.AddComponent<CanvasScaler>();
		return go.transform;
	}

	static Image Splash(Transform canvas)
	{
		var splash = Img("imgSplash", Make("Panel_Splash", canvas).transform);
		splash.color = Color.clear;
		splash.raycastTarget = false;
		return splash;
	}

	static SoundManager Sounds()
	{
		var go = new GameObject("SoundManager");
		go.AddComponent<AudioSource>().clip = new AudioClip("music");
		var sounds = go.AddComponent<SoundManager>();
		sounds.SfxClip = new[] { "block", "powerbolt", "fire", "button", "gameover", "gain", "watch", "trash", "game_start", "falling_pieces", "lightning" }
			.Select(n => new AudioClip(n)).ToArray();
		sounds.musicClip = go.GetComponent<AudioSource>().clip;
		return sounds;
	}

	static void MainMenu()
	{
		Camera();
		var canvas = Canvas();
		var home = new GameObject("HomeManager").AddComponent<HomeManager>();
		home.txtHighScore = Txt("txtHighScore", canvas, 0, 400);
		home.btnPlay = Btn("btnPlay", canvas, home.OnClickMultiplayer).GetComponent<Button>();
		Btn("btnRateUs", canvas, home.OnClickRateus, -200, -400);
		Btn("btnInvite", canvas, home.OnClickInvite, 0, -400);
		var audio = Btn("btnAudio", canvas, home.OnClickAudio, 200, -400).transform;
		home.imgEffectOn = Img("imgEffectOn", audio);
		home.imgEffectOff = Img("imgEffectOff", audio);
		Splash(canvas);
		home.soundManagerPrefab = Sounds();
	}

	static void GameScene()
	{
		var camera = Camera();
		var canvas = Canvas();
		var container = Make("Container", canvas);
		container.AddComponent<CanvasContainerSetter>();
		var board = Img("imgBoard", container.transform);
		var blockBoard = Img("imgBlockBoard", board.transform);
		var powerupBoard = Img("imgPowerupBoard", board.transform);
		var header = Make("Header", container.transform, 0, 560);
		var sounds = Sounds();

		var managerObject = new GameObject("GameManager");
		managerObject.AddComponent<AudioSource>().clip = new AudioClip("fire_streak");
		var game = managerObject.AddComponent<GameManager>();
		game.horizontalLayoutGroup = header.AddComponent<HorizontalLayoutGroup>();
		game.imgTimeBoardWhite = Img("imgTimeBoardWhite", header.transform, -250);
		game.imgTimeBoardRed = Img("imgTimeBoardRed", header.transform, -250);
		game.txtTime = Txt("txtTime", header.transform, -250);
		game.txtScore = Txt("txtScore", header.transform, 0);
		game.imgTrashCan = Img("imgTrashCan", header.transform, 200);
		game.imgTrashCan.gameObject.AddComponent<Animator>();
		game.imgTrashCanDisable = Img("imgTrashCanDisable", header.transform, 200);
		game.txtCntTrashCan = Txt("txtCntTrashCan", header.transform, 250);
		game.imgMinute3 = Img("imgMinute3", container.transform);
		game.imgMinute3.gameObject.AddComponent<Animator>();
		var sound = Btn("btnSound", container.transform, game.OnClickSound, 280, 480).transform;
		game.imgSoundOn = Img("imgSoundOn", sound);
		game.imgSoundOff = Img("imgSoundOff", sound);
		Btn("btnPause", container.transform, game.OnClickPause, -280, 480);
		Btn("btnTutorial", container.transform, game.OnClickTutorial, 180, 480);
		game.imgOutOfMoves = Txt("imgOutOfMoves", container.transform, 0, 300, "OUT OF MOVES");
		game.outOfTime = Txt("outOfTime", container.transform, 0, 300, "OUT OF TIME");
		game.gameOverOverlay = Hidden(Img("imgGameOverOverlay", canvas).gameObject);
		Hidden(Make("Panel_Tutorial", canvas));
		var pause = Make("Panel_Pause", canvas);
		pause.AddComponent<OnAwake>();
		Txt("txtPaused", pause.transform, 0, 200, "PAUSED");
		Btn("btnContinue", pause.transform, game.OnClickContinue, 0, 0);
		Btn("btnClose", pause.transform, game.OnClickClosePause, 250, 400);
		Btn("btnEndGame", pause.transform, game.OnClickEndGame, 0, -150);

		game.ColoredSprites = new[] { "red", "orange", "yellow", "green", "blue", "purple" }.Select(n => new Sprite(n)).ToArray();
		game.arrTextBlockData = Enumerable.Range(0, 4)
			.Select(i => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "blocks" + i + ".txt")))).ToArray();
		game.TwoMinsLeft = new Sprite("two_minutes_left");
		game.ThreeMinsLeft = new Sprite("three_minutes_left");
		game.MainCamera = camera;
		game.canvas = canvas.GetComponent<Canvas>();
		game.imgBoard = board;
		game.soundManagerPrefab = sounds;
		game.txtLeftTimePrefab = Prefab(Txt("txtLeftTime", null));
		game.TutorialPrefab = Tutorial();
		game.blockPiecePrefab = Prefab(Make("BlockPiece").AddComponent<BlockPiece>());
		for (int i = 0; i < 25; i++)
			Img("block" + i / 5 + i % 5, game.blockPiecePrefab.transform, (i % 5 - 2) * 49, (i / 5 - 2) * 49);

		var gameBoard = new GameObject("GameBoard").AddComponent<GameBoard>();
		gameBoard.imgBlockBoard = blockBoard;
		gameBoard.imgPowerupBoard = powerupBoard;
		var block = Make("Block");
		block.AddComponent<Image>();
		gameBoard.blockPrefab = Prefab(block.AddComponent<Block>());
		Hidden(Img("imgFire", block.transform).gameObject);
		Hidden(Img("imgBolt", block.transform).gameObject);
		gameBoard.scorePrefab = Prefab(Make("Score").AddComponent<Score>());
		gameBoard.scorePrefab.gameObject.AddComponent<Text>();
		gameBoard.listPowerup = new[] { "imgPowerBoltRow", "imgPowerBoltColumn", "imgFireStreakRow", "imgFireStreakColumn" }
			.Select((n, i) => { var p = Prefab(Img(n, null).gameObject.AddComponent<PowerupManager>()); p.iPowerupID = i; return p; }).ToArray();
		gameBoard.powerupBoardBlinkPrefab = new[] { "imgBlinkPowerBolt", "imgBlinkFireStreak" }
			.Select(n => Prefab(Img(n, null).gameObject.AddComponent<PowerupBoardBlinking>())).ToArray();
		gameBoard.powerupTextPrefab = new[] { "imgTxtPowerBolt", "imgTxtFireStreak" }
			.Select(n => Prefab(Img(n, null).gameObject.AddComponent<PowerupText>())).ToArray();
		// The board's trash highlight is a private [SerializeField] field, filled here as the engine's serializer would.
		typeof(GameBoard).GetField("trashHighlight", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(gameBoard, Hidden(Img("imgTrashHighlight", container.transform, -250, -433).gameObject));

		new GameObject("PlayerInput").AddComponent<PlayerInput>().BlockViewCam = camera;
	}

	static T Prefab<T>(T component) where T : Component
	{
		Engine.MakePrefab(component.gameObject);
		return component;
	}

	static GameObject Tutorial()
	{
		var root = Make("Tutorial");
		var tutorial = root.AddComponent<Tutorial>();
		tutorial.child = Enumerable.Range(1, 5).Select(i => Txt("txtTutorialPage" + i, root.transform, 0, 100, "Tutorial page " + i + " of 5").gameObject).ToArray();
		tutorial.dotToggles = Enumerable.Range(1, 5).Select(i => Make("Dot" + i, root.transform, (i - 3) * 40, -300).AddComponent<Toggle>()).ToArray();
		tutorial.timerTutorial = Img("imgTimerTutorial", root.transform, 0, 250);
		tutorial.twoMinsTimer = new Sprite("two_minutes_timer");
		tutorial.threeMinsTimer = new Sprite("three_minutes_timer");
		Btn("btnPrev", root.transform, tutorial.PrevScreen, -250, -300);
		Btn("btnNext", root.transform, tutorial.NextScreen, 250, -300);
		Btn("btnPlay", root.transform, tutorial.OnClickPlay, 0, -450);
		Engine.MakePrefab(root);
		return root;
	}

	static void GameOverScene()
	{
		Camera();
		var canvas = Canvas();
		var sounds = Sounds();
		var manager = new GameObject("GameOverManager").AddComponent<GameOverManager>();
		manager.txtScore = Txt("txtScore", canvas, 0, 200);
		manager.txtHighScore = Txt("txtHighScore", canvas, 0, 0);
		manager.soundManager = sounds;
		Btn("btnSubmit", canvas, manager.OnClickSubmit, 0, -300);
		Splash(canvas);
	}
}
