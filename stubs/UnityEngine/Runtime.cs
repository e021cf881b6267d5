// Stand-in for the Unity engine (UnityEngine): time, input, screen, log, saved preferences, resources, application and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's static runtime classes in memory. Input keeps queued pointer and key state,
	/// and NextFrame makes it current for one frame. PlayerPrefs and loaded text assets stay in
	/// dictionaries, and LoadLevel only records a pending level.
	/// </summary>
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)Engine.time; } }
		public static float realtimeSinceStartup { get { return (float)Engine.realTime; } }
	}

	public enum KeyCode { Return = 13, Space = 32, A = 97, X = 120 }

	public static class Input
	{
		static bool held, wasHeld, nextHeld;
		static Vector3 position, nextPosition;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

		// Stand-in: the pointer state from the next frame on.
		public static void SetPointer(bool held, Vector3 position) { nextHeld = held; nextPosition = position; }
		// Stand-in: the key is down during the next frame only.
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }

		internal static void NextFrame()
		{
			wasHeld = held; held = nextHeld; position = nextPosition;
			keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
		}
		internal static void Clear()
		{
			held = wasHeld = nextHeld = false; position = nextPosition = Vector3.zero;
			keys.Clear(); nextKeys.Clear();
		}

		public static Vector3 mousePosition { get { return position; } }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Only button 0 is ever reported here, unlike Unity, which reports each mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in this dictionary and are lost with the process, unlike Unity, which
		/// saves them to disk.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static float GetFloat(string key, float defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
		// Stand-in: every saved entry, sorted by key.
		public static IEnumerable<KeyValuePair<string, object>> Entries { get { return prefs.OrderBy(p => p.Key, StringComparer.Ordinal).ToArray(); } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();

		// A registered prefab, else a text asset from Resources/<path>.xml or .txt beside the program.
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
			TextAsset asset;
			if (loaded.TryGetValue(path, out asset)) return asset;
			foreach (string ext in new[] { ".xml", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return loaded[path] = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			}
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, WindowsWebPlayer, Android }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Always Android in this stub, unlike Unity, which gives the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		// Done at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
}
