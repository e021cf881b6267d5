// Stand-in for the Unity engine (UnityEngine): cameras, colliders and ray casts, renderers, materials, textures, text assets, audio and particles.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	// Orthographic mapping: cameras are not rotated and look along +Z; transform scale does not affect the view.
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// The orthographic flag is not read, so every camera maps as if orthographic, whereas
		/// Unity projects a perspective camera through its field of view.
		/// </summary>
		public bool orthographic;
		public float orthographicSize = 5f, near = 0.3f, far = 1000f, depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.scene)
					if (go.m_Active && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		float halfWidth { get { Rect p = pixelRect; return p.height > 0f ? orthographicSize * p.width / p.height : 0f; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float hw = halfWidth;
			return new Vector3(hw == 0f ? 0.5f : (p.x - c.x) / (2f * hw) + 0.5f, orthographicSize == 0f ? 0.5f : (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * halfWidth, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3(r.width == 0f ? 0f : (s.x - r.x) / r.width, r.height == 0f ? 0f : (s.y - r.y) / r.height, s.z));
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, near)), Vector3.forward); }
	}

	// Axis-aligned bounds from the transform's position and lossy scale; rotation is ignored.
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		internal List<Collider> touching = new List<Collider>();

		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		internal virtual Vector3 localSize { get { return Vector3.one; } }
		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(localSize, transform.lossyScale);
				return new Bounds(transform.TransformPoint(localCenter), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		internal bool live { get { return !destroyed && enabled && m_GameObject.m_Active && !m_GameObject.isAsset; } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return size; } }
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Vector3 localCenter { get { return center; } }
		/// <summary>
		/// The capsule is treated as its bounding box, so rays and triggers also meet corners that
		/// Unity's rounded capsule leaves empty.
		/// </summary>
		internal override Vector3 localSize
		{
			get
			{
				float d = radius * 2f, h = Math.Max(height, d);
				return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
			}
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Engine.colliders)
			{
				if (!c.live || (layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
				float d = c.bounds.Enter(ray);
				if (d >= 0f && d <= distance && d < best)
				{
					best = d;
					hitInfo.collider = c;
					hitInfo.point = ray.GetPoint(d);
				}
			}
			return hitInfo.collider != null;
		}

		// Enter/exit messages for each live trigger; a collider that is disabled or gone just leaves the list.
		internal static void Triggers()
		{
			List<Collider> live = Engine.colliders.FindAll(c => c.live);
			foreach (Collider c in Engine.colliders) if (!c.live) c.touching.Clear();
			if (!live.Exists(c => c.isTrigger)) return;
			Bounds[] b = live.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < live.Count; i++)
			{
				Collider t = live[i];
				if (!t.isTrigger) continue;
				List<Collider> now = new List<Collider>();
				// Any other live collider counts and no Rigidbody is needed, whereas Unity sends
				// trigger messages only when one of the pair has a Rigidbody.
				for (int j = 0; j < live.Count; j++)
					if (live[j].m_GameObject != t.m_GameObject && b[i].Overlaps(b[j])) now.Add(live[j]);
				foreach (Collider o in t.touching) if (o.live && !now.Contains(o)) Tell(t, o, false);
				foreach (Collider o in now) if (!t.touching.Contains(o)) Tell(t, o, true);
				t.touching = now;
			}
		}

		// A deactivated collider leaves every trigger at once, so coming back (even within the frame) enters again.
		internal static void Forget(Collider gone)
		{
			gone.touching.Clear();
			foreach (Collider c in Engine.colliders) c.touching.Remove(gone);
		}

		static void Tell(Collider trigger, Collider other, bool enter)
		{
			if (!trigger.live) return;
			// Only the trigger's own object is told, whereas Unity also sends OnTriggerEnter and
			// OnTriggerExit to the object of the collider that entered or left.
			foreach (Component c in trigger.m_GameObject.components.ToArray())
				if (!c.destroyed) Engine.Call(c, enter ? c.life.triggerEnter : c.life.triggerExit, new object[] { other });
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material m_Material;

		// Reading gives this renderer its own copy, so changes do not reach the shared material.
		public Material material
		{
			get
			{
				if (m_Material == null || m_Material.owner != this) m_Material = new Material(m_Material) { owner = this };
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class Material : Object
	{
		internal Renderer owner;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1f, 1f), mainTextureOffset;

		public Material(Material source)
		{
			if (source == null) return;
			m_Name = source.m_Name;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		byte[] data;
		internal TextAsset(string name, byte[] bytes) { m_Name = name; data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
	}

	public sealed class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;

		/// <summary>
		/// Empty, so nothing plays or stops and playOnAwake does nothing, unlike Unity's
		/// AudioSource, which plays its clip.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Clear() { }
	}
}
