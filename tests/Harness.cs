using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the player: a fresh engine, its own saved settings and match rules, and what it printed.</summary>
public sealed class Run : IDisposable
{
	static readonly TextWriter console = Console.Out;
	readonly string prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	public Commands Commands { get; private set; }

	public Run(string rules = "", bool firstPlay = false, int width = 720, int height = 1280, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("SKILLZ_MATCH_RULES", rules);
		(Screen.width, Screen.height, Application.platform) = (width, height, platform);
		Engine.Reset();
		if (!firstPlay) PlayerPrefs.SetInt("FirstPlaying", 0);
		Console.SetOut(output);
		Commands = new Commands();
	}

	/// <summary>Starts the program again on the same saved settings.</summary>
	public void Restart()
	{
		Engine.Reset();
		Commands = new Commands();
	}

	/// <summary>Runs typed commands and returns what they printed.</summary>
	public string Do(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (var line in lines) Commands.Run(line);
		return output.ToString().Substring(start);
	}

	public string Printed => output.ToString();
	public static GameManager Game => GameManager.GetInstance;
	public static GameBoard Board => GameBoard.GetInstance;

	/// <summary>Play, then the minute animation: the tray is full and the clock runs.</summary>
	public Run StartGame()
	{
		Do("click btnPlay", "wait 3");
		return this;
	}

	/// <summary>Gives tray piece i a shape from the data (tier, index), as the game's editor shortcut does.</summary>
	public void SetPiece(int i, int tier, int index)
	{
		Game.blockPiece[i].UpdateWithPieceData(tier, index, i, 0);
		Do("wait 0.5");
	}

	public static Vector3 Origin(int piece) => Camera.main.WorldToScreenPoint(Game.blockPiece[piece].transform.position);

	/// <summary>Whether piece i stands at its place in the tray.</summary>
	public static bool InTray(int piece)
	{
		var p = Game.blockPiece[piece];
		var d = p.transform.localPosition - p.newPos;
		return Mathf.Abs(d.x) < 1 && Mathf.Abs(d.y) < 1;
	}

	/// <summary>Drags piece i until its origin sits over the world point (x, y), then lets go.</summary>
	public string Drag(int piece, float x, float y)
	{
		var target = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		var finger = Origin(piece);
		var printed = Do($"down BlockPiece(Clone):{piece} {finger.x} {finger.y}", "wait 0.2");
		for (int step = 0; step < 4; step++)
		{
			var origin = Origin(piece);
			finger += new Vector3((target.x - origin.x) / 1.25f, (target.y - origin.y) / 1.55f, 0);
			printed += Do($"move {finger.x} {finger.y}", "wait 0.3");
		}
		return printed + Do($"up {finger.x} {finger.y}", "wait 0.1");
	}

	/// <summary>Drags piece i so that its cell (0,0) lands on board cell (row, col).</summary>
	public string Place(int piece, int row, int col) => Drag(piece, 49 * col - 122.5f, 49 * row - 122.5f);

	/// <summary>Drags piece i into the trash zone at the lower left.</summary>
	public string Trash(int piece) => Drag(piece, -240, -390);

	/// <summary>Puts blocks on the board through the board's own method, as placed pieces leave them.</summary>
	public static void Fill(int row, int fromCol, int toCol)
	{
		for (int col = fromCol; col <= toCol; col++) Board.addNewBlock(row, col, 0);
	}

	public static int Filled => Enumerable.Range(0, 100).Count(i => !Board.Check(i / 10, i % 10));

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}
}
