// The engine's part, not the game's: registers the scenes, loads MainMenu and runs the frame loop
// on typed commands (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--screen")
			{
				var size = args[i + 1].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			}
			else if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
		}
		var commands = new Commands();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine("> " + line);
			commands.Run(line);
		}
	}
}

/// <summary>The typed commands: the player's input and its view of the scene.</summary>
public class Commands
{
	GameObject pressed;

	/// <summary>Registers the scenes and loads MainMenu.</summary>
	public Commands()
	{
		Scenes.Register();
		SceneManager.LoadScene("MainMenu");
		Engine.Frame();
	}

	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	/// <summary>The active object of that name; NAME:N is the Nth of several namesakes, from 0.</summary>
	static GameObject Find(string name)
	{
		int index = 0, colon = name.LastIndexOf(':');
		if (colon > 0 && int.TryParse(name.Substring(colon + 1), out index)) name = name.Substring(0, colon);
		return Engine.Live().Where(g => g.name == name && g.activeInHierarchy).Skip(index).FirstOrDefault();
	}

	static T Handler<T>(GameObject go)
	{
		for (var t = go?.transform; t != null; t = t.parent)
			if (t.GetComponent<T>() != null) return t.GetComponent<T>();
		return default;
	}

	/// <summary>The event system's selection after a press: a button or toggle is selected, a press on anything else clears it.</summary>
	static GameObject Selected(GameObject go) => go.GetComponent<Button>() || go.GetComponent<Toggle>() ? go : null;

	void Point(string x, string y) => Input.mousePosition = new Vector3(Number(x), Number(y), 0);

	/// <summary>Runs one command; an exception in a handler is logged and play goes on, as the engine's event system does.</summary>
	public void Run(string line)
	{
		try { Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
		catch (Exception e) { Debug.LogError(e); }
	}

	void Execute(string[] words)
	{
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "wait":
				Engine.Run(Number(words[1]));
				return;
			case "click":
				var button = Find(words[1])?.GetComponent<Button>();
				if (button == null) { Console.WriteLine("no button " + words[1]); return; }
				button.onClick.Invoke();
				return;
			case "down":
				Point(words[2], words[3]);
				pressed = Find(words[1]);
				var down = Handler<IPointerDownHandler>(pressed);
				if (down == null) { Console.WriteLine("nothing to press at " + words[1]); return; }
				down.OnPointerDown(new PointerEventData { selectedObject = Selected(pressed) });
				return;
			case "move":
				Point(words[1], words[2]);
				return;
			case "up":
				Point(words[1], words[2]);
				var up = pressed ? Handler<IPointerUpHandler>(pressed) : null;
				up?.OnPointerUp(new PointerEventData { selectedObject = Selected(pressed) });
				pressed = null;
				return;
			case "key":
				Input.PressKey(Enum.Parse<KeyCode>(words[1]));
				Engine.Frame();
				return;
			case "show":
				Show();
				return;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				return;
		}
	}

	/// <summary>A colour worth naming: anything but opaque white.</summary>
	static string Tint(Graphic graphic) => graphic.color.a < 1 || graphic.color.g < 1 ? " " + graphic.color : "";

	static void Show()
	{
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		var live = Engine.Live().Where(g => g.activeInHierarchy).ToList();
		foreach (var scaler in live.Select(g => g.GetComponent<CanvasScaler>()).Where(c => c != null))
			Console.WriteLine("canvas match: " + scaler.matchWidthOrHeight.ToString(CultureInfo.InvariantCulture));
		foreach (var container in live.Where(g => g.GetComponent<CanvasContainerSetter>() != null))
			Console.WriteLine("container size: " + ((RectTransform)container.transform).sizeDelta);
		foreach (var text in live.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled))
			Console.WriteLine(text.name + ": " + text.text + " @ " + (Vector2)text.transform.localPosition + Tint(text));
		foreach (var image in live.Select(g => g.GetComponent<Image>()).Where(i => i != null && i.enabled && i.name.StartsWith("img")))
			Console.WriteLine("image " + image.name + (image.sprite ? " [" + image.sprite.name + "]" : "") + Tint(image));
		if (SceneManager.GetActiveScene().name != "GameScene" || !GameBoard.GetInstance || GameBoard.GetInstance.putBlock == null) return;
		for (int row = 9; row >= 0; row--)
			Console.WriteLine(string.Concat(Enumerable.Range(0, 10).Select(col => GameBoard.GetInstance.Check(row, col) ? '.' : '#')));
		var pieces = GameManager.GetInstance.blockPiece ?? new BlockPiece[0];
		for (int i = 0; i < pieces.Length; i++)
		{
			if (!pieces[i]) continue;
			var screen = Camera.main.WorldToScreenPoint(pieces[i].transform.position);
			Console.WriteLine("piece " + i + (pieces[i].bEnable ? " enabled" : " disabled") + " cells " + string.Join(" ", pieces[i].blockData.Select(c => c.x + "," + c.y))
				+ " origin " + Math.Round(screen.x) + " " + Math.Round(screen.y));
		}
	}
}
