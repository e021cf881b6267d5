// Stand-in for the Unity engine (UnityEngine): the frame loop, scene building, prefabs, destruction and the hooks a host drives them with.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameStep = 0.02f;

		internal static int frame, phase;
		internal static double time, realTime;
		internal static int assetDepth;
		static long nextId;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Component> updaters = new List<Component>(), pendingStart = new List<Component>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Component> deferred;
		internal static string pendingLevel;

		internal sealed class Invocation { internal MonoBehaviour owner; internal string name; internal double due; internal int frame; }

		static readonly IList<GameObject> objects = scene.AsReadOnly();
		public static IList<GameObject> Objects { get { return objects; } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static GameObject RegisterPrefab(string path, Func<GameObject> build)
		{
			assetDepth++;
			try { return prefabs[path] = build(); }
			finally { assetDepth--; }
		}

		// Awake / OnEnable of everything created inside wait until build returns, then run in creation order.
		public static void Build(Action build)
		{
			List<Component> outer = deferred;
			deferred = new List<Component>();
			try { build(); }
			finally
			{
				List<Component> mine = deferred;
				deferred = outer;
				if (outer != null) outer.AddRange(mine);
				else
				{
					foreach (Component c in mine) c.deferred = false;
					foreach (Component c in mine) c.Refresh();
				}
			}
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / frameStep - 1e-4); n > 0; n--) Frame();
		}

		public static void Frame()
		{
			frame++;
			// deltaTime is always frameStep scaled by timeScale and no clock is read, whereas
			// Unity measures each frame's real duration.
			Time.deltaTime = frameStep * Time.timeScale;
			time += Time.deltaTime;
			realTime += frameStep;
			Input.NextFrame();
			phase = 1;
			try
			{
				// Components made by a Start get theirs in the same phase, as in Unity.
				for (bool any = true; any; )
				{
					any = false;
					Component[] starting = pendingStart.ToArray();
					pendingStart.Clear();
					Array.Sort(starting, (a, b) => a.id.CompareTo(b.id));
					foreach (Component c in starting)
					{
						if (c.destroyed) continue;
						if (!c.onEnabled || c.started) { if (!c.started) pendingStart.Add(c); continue; }
						c.started = any = true;
						object r = Call(c, c.life.start);
						if (r is System.Collections.IEnumerator) ((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)r);
					}
				}
				Updates(false);
				int n = invokes.Count;
				for (int i = 0; i < n; i++)
				{
					Invocation inv = invokes[i];
					if (inv.owner == null || inv.frame >= frame || time + 1e-5 < inv.due) continue;
					MonoBehaviour owner = inv.owner;
					inv.owner = null;
					if (owner.destroyed) continue;
					MethodInfo m = Life.Find(owner.GetType(), inv.name, false);
					if (m == null) Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + inv.name + " couldn't be called.");
					else Call(owner, m);
				}
				invokes.RemoveAll(i => i.owner == null || i.owner.destroyed);
				Routines(false);
				Updates(true);
				phase = 2;
				Routines(true);
				// Trigger messages come last, after LateUpdate and end-of-frame coroutines,
				// whereas Unity sends them in its physics step before Update.
				Physics.Triggers();
			}
			finally { phase = 0; }
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			updaters.RemoveAll(c => c.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			routines.RemoveAll(c => c.done);
			if (pendingLevel != null) LoadLevelNow();
		}

		static void Updates(bool late)
		{
			int n = updaters.Count;
			for (int i = 0; i < n; i++)
			{
				Component c = updaters[i];
				if (c.started && c.onEnabled && !c.destroyed) Call(c, late ? c.life.lateUpdate : c.life.update);
			}
		}

		static void Routines(bool endPass)
		{
			int n = routines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = routines[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.m_GameObject.m_Active) c.Finish();
				else if (c.Due(endPass)) c.Step();
			}
		}

		static void LoadLevelNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded."); return; }
			foreach (GameObject go in scene.ToArray()) if (!go.destroyed && go.transform.m_Parent == null && !go.keep) DestroyNow(go);
			Application.loadedLevelName = name;
			Build(build);
		}

		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) if (!go.destroyed && go.transform.m_Parent == null) DestroyNow(go);
			foreach (GameObject go in prefabs.Values) go.destroyed = true;
			scene.Clear(); updaters.Clear(); pendingStart.Clear(); colliders.Clear();
			routines.Clear(); invokes.Clear(); toDestroy.Clear(); prefabs.Clear(); scenes.Clear();
			Resources.loaded.Clear();
			PlayerPrefs.DeleteAll();
			deferred = null;
			pendingLevel = null;
			frame = 0; time = 0; realTime = 0;
			Time.timeScale = 1f; Time.deltaTime = 0f;
			Input.Clear();
			Random.seed = 0;
			Application.loadedLevelName = "";
			AudioListener.volume = 1f;
		}

		// Creates a component on a game object; life-cycle calls follow unless deferred or an asset.
		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Cloner.Defaults(c, 0);
			c.m_GameObject = go;
			c.id = ++nextId;
			c.life = Life.Of(type);
			go.components.Add(c);
			if (!go.isAsset)
			{
				if (c.life.update != null || c.life.lateUpdate != null) updaters.Add(c);
				if (c is Collider) colliders.Add((Collider)c);
				if (deferred != null) { c.deferred = true; deferred.Add(c); }
			}
			c.Refresh();
			return c;
		}

		internal static object Call(Component c, MethodInfo m, object[] args = null)
		{
			if (m == null) return null;
			try { return m.Invoke(c, args); }
			catch (Exception e) { LogException(e is TargetInvocationException ? e.InnerException : e); }
			return null;
		}

		internal static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				// Every component is disabled before any is destroyed, so an OnDisable still finds its siblings.
				foreach (Component c in go.components.ToArray())
					if (c.onEnabled && !c.destroyed) { c.onEnabled = false; Call(c, c.life.onDisable); }
				foreach (Transform child in go.transform) DestroyNow(child.m_GameObject);
				foreach (Component c in go.components.ToArray()) Remove(c);
				go.transform.SetParentRaw(null);
				scene.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Transform) DestroyNow(((Transform)obj).m_GameObject);
			else if (obj is Component)
			{
				((Component)obj).m_GameObject.components.RemoveAll(c => ReferenceEquals(c, obj));
				Remove((Component)obj);
			}
			else obj.destroyed = true;
		}

		static void Remove(Component c)
		{
			if (c.destroyed) return;
			if (c.onEnabled) { c.onEnabled = false; Call(c, c.life.onDisable); }
			if (c is MonoBehaviour) { ((MonoBehaviour)c).StopAllCoroutines(); ((MonoBehaviour)c).CancelInvoke(); }
			if (c.awoken) Call(c, c.life.onDestroy);
			c.destroyed = true;
		}
	}
}
