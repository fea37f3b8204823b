// Stand-in for the Unity engine, not Unity itself: math values, time, input, screen, camera,
// settings storage and the device parts (sound, animators, the Android bridge), which only print;
// the bridge, as the engine's, throws off Android.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => LerpUnclamped(a, b, Mathf.Clamp(t, 0, 1));
		internal static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	/// <summary>Rotations here are only ever about the axes one at a time, so the stand-in keeps Euler angles.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color red => new Color(1, 0, 0);
		public static Color clear => new Color(0, 0, 0, 0);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static float Abs(float f) => Math.Abs(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static float PingPong(float t, float length)
		{
			// For a negative t the remainder stays negative, so the result can leave 0..length
			// here, unlike Unity, which first wraps t into 0..2*length.
			float r = t % (length * 2);
			return length - Math.Abs(r - length);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}

	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// Screen size is settable in this stub and starts at 720 by 1280, unlike Unity, where
		/// width and height are read-only and come from the display.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public enum KeyCode { A = 97, Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		public static bool GetKeyUp(KeyCode key) => pressed.Contains(key);
		/// <summary>For the host: the key goes down and up within the next frame.</summary>
		public static void PressKey(KeyCode key) => pressed.Add(key);
		internal static void EndFrame() => pressed.Clear();
	}

	public enum RuntimePlatform { OSXEditor = 0, LinuxPlayer = 13, Android = 11 }

	public static class Application
	{
		/// <summary>
		/// The platform is settable in this stub and defaults to LinuxPlayer, unlike Unity, where
		/// it is read-only and names the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; }
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
		/// <summary>
		/// Quitting here only prints and sets the engine's flag, unlike Unity, which shuts the
		/// built player down.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("Log: " + (message ?? "Null"));
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
		public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
	}

	/// <summary>Kept in a plain text file of key=value lines: $PLAYERPREFS_FILE, or playerprefs.txt in the working folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> data;
		static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

		static Dictionary<string, int> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, int>();
				if (File.Exists(Path))
					foreach (var line in File.ReadAllLines(Path).Where(l => l.Contains('=')))
						data[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
				return data;
			}
		}

		internal static void Reload() => data = null;
		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		/// <summary>
		/// Each SetInt writes the whole file at once in this stub, unlike Unity, which keeps
		/// changes in memory until Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { Data[key] = value; Save(); }
		public static void Save() => File.WriteAllLines(Path, Data.Select(p => p.Key + "=" + p.Value));
	}

	/// <summary>An orthographic camera: world units per screen height are twice orthographicSize.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 640f;
		/// <summary>
		/// Any Camera found is taken in this stub, unlike Unity, which returns the first enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main => FindObjectOfType<Camera>();
		float Aspect => (float)Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
			(p.x / Screen.width - 0.5f) * 2 * orthographicSize * Aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var d = w - transform.position;
			return new Vector3(d.x / (2 * orthographicSize * Aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var v = WorldToViewportPoint(w);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// <summary>A blank placeholder: no picture, only a name.</summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	/// <summary>A blank placeholder: no sound, only a name.</summary>
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>No device: playing prints what would be heard.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("Sound: play " + clip?.name + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			isPlaying = false;
			Console.WriteLine("Sound: stop " + clip?.name);
		}

		/// <summary>
		/// The position is ignored and no object is made here, unlike Unity, which creates a
		/// temporary audio source at that point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
			=> Console.WriteLine("Sound: " + clip?.name + string.Format(CultureInfo.InvariantCulture, " at volume {0}", volume));
	}

	/// <summary>No animation: a trigger prints.</summary>
	public class Animator : Behaviour
	{
		public void SetTrigger(string name) => Console.WriteLine("Animator " + gameObject.name + ": " + name);
	}

	/// <summary>No Android here: each call on the bridge prints and answers the type's default.</summary>
	public class AndroidJavaObject
	{
		readonly string path;
		internal AndroidJavaObject(string path)
		{
			if (Application.platform != RuntimePlatform.Android) throw new InvalidOperationException("The Android bridge works only on Android");
			this.path = path;
		}

		public override string ToString() => path;
		static string Args(object[] args) => string.Join(", ", args);

		public T GetStatic<T>(string fieldName)
		{
			Console.WriteLine("Android: " + path + "." + fieldName);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(path + "." + fieldName) : default;
		}

		public void CallStatic(string methodName, params object[] args) => Console.WriteLine("Android: " + path + "." + methodName + "(" + Args(args) + ")");

		public T Call<T>(string methodName, params object[] args)
		{
			Console.WriteLine("Android: " + path + "." + methodName + "(" + Args(args) + ")");
			return default;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
