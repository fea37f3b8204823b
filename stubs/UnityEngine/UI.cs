// Stand-in for the Unity engine, not Unity itself: the UI, event and scene types the game's
// scripts use. Nothing is drawn; the player prints what these hold.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Toggle : Behaviour
	{
		public bool isOn;
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class CanvasScaler : Behaviour
	{
		public float matchWidthOrHeight;
	}

	public class HorizontalLayoutGroup : Behaviour { }
}

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		internal readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke()
		{
			foreach (var l in listeners.ToArray()) l();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData { }

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pending;
		static string current;

		/// <summary>For the host: the code that builds a scene's objects, in place of a scene file.</summary>
		public static void Register(string name, Action build) => builders[name] = build;

		/// <summary>Takes effect at the start of the next frame.</summary>
		public static void LoadScene(string name) => pending = name;

		public static Scene GetActiveScene() => new Scene { name = current };

		internal static void LoadPending()
		{
			var name = pending;
			pending = null;
			if (name == null) return;
			if (!builders.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			Engine.ClearScene();
			current = name;
			Engine.Build(build);
		}
	}
}
