using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	// The player's side of the engine: starts the game and turns typed commands into taps, keys, pointer moves and time.
	public class Shell
	{
		readonly TextWriter output;
		// An object of the open scene: once it is gone a scene was loaded, and one more frame runs the new scene's Starts.
		GameObject sceneObject;

		public Shell(TextWriter output)
		{
			this.output = output;
		}

		// Launches the game as a device would: what was saved stays, everything else starts anew; registers the prefabs
		// and scenes, builds the kept objects and runs frames until the first scene is open.
		public void Start()
		{
			List<KeyValuePair<string, object>> saved = PlayerPrefs.Entries.ToList();
			Engine.Reset();
			foreach (KeyValuePair<string, object> entry in saved)
			{
				if (entry.Value is int)
				{
					PlayerPrefs.SetInt(entry.Key, (int)entry.Value);
				}
				else
				{
					PlayerPrefs.SetFloat(entry.Key, (float)entry.Value);
				}
			}
			UnityEngine.Random.seed = 1;
			Screen.width = 960;
			Screen.height = 640;
			Kit.Register();
			MainMenuScene.Register();
			GameplayScene.Register();
			Engine.Build(Kept.Build);
			for (int i = 0; i < 100 && Application.loadedLevelName == ""; i++)
			{
				Engine.Frame();
			}
			Settle();
			output.WriteLine("opened " + Application.loadedLevelName);
		}

		// Runs one command line; false once the player quits.
		public bool Execute(string line)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return true;
			}
			string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0])
			{
				case "tap":
				case "press":
				case "release":
					Touch(words[0], argument);
					break;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(argument, true, out key))
					{
						output.WriteLine("no key " + argument + "; keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
						return true;
					}
					Input.PressKey(key);
					Engine.Frame();
					output.WriteLine("key " + key);
					break;
				case "aim":
					Aim(argument);
					break;
				case "wait":
					float seconds;
					if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					{
						output.WriteLine("wait SECONDS");
						return true;
					}
					Engine.Run(Math.Max(seconds, Engine.frameStep));
					output.WriteLine("waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s");
					break;
				case "show":
					Show();
					break;
				case "prefs":
					foreach (KeyValuePair<string, object> entry in PlayerPrefs.Entries)
					{
						output.WriteLine(entry.Key + " = " + Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
					}
					break;
				case "quit":
					return false;
				default:
					output.WriteLine("commands: tap NAME, press NAME, release NAME, key KEY, aim X Y, wait SECONDS, show, prefs, quit");
					break;
			}
			Settle();
			return true;
		}

		void Settle()
		{
			if (sceneObject == null)
			{
				Engine.Frame();
				sceneObject = Engine.Objects.LastOrDefault();
			}
		}

		void Touch(string command, string name)
		{
			GameObject target = FindOne(name);
			if (target == null)
			{
				return;
			}
			string why = WhyNotTappable(target);
			if (why != null)
			{
				output.WriteLine(command + " " + PathOf(target) + ": not taken (" + why + ")");
				Engine.Frame();
				return;
			}
			if (command != "release")
			{
				target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}
			if (command != "press")
			{
				target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			}
			if (command == "tap")
			{
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			output.WriteLine(command + " " + PathOf(target));
			Engine.Frame();
		}

		void Aim(string argument)
		{
			string[] xy = argument.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x, y;
			if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				output.WriteLine("aim X Y");
				return;
			}
			Vector3 point = new Vector3(x, y, 0f);
			Input.SetPointer(true, point);
			Engine.Frame();
			Engine.Frame();
			Input.SetPointer(false, point);
			Engine.Frame();
			output.WriteLine("aimed at " + Point(AimInputHandler.instance ? (Vector3)AimInputHandler.instance.aimPosition : point));
		}

		void Show()
		{
			output.WriteLine("scene " + Application.loadedLevelName + ", timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture)
				+ (AimInputHandler.instance ? ", aim " + Point(AimInputHandler.instance.aimPosition) : string.Empty));
			List<string> tappable = new List<string>();
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.active)
				{
					continue;
				}
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && label.enabled)
				{
					output.WriteLine("  " + PathOf(go) + ": \"" + label.text.Replace("\n", "\\n") + "\"");
				}
				UISlider slider = go.GetComponent<UISlider>();
				if (slider != null)
				{
					output.WriteLine("  " + PathOf(go) + ": " + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
				}
				Renderer renderer = go.GetComponent<Renderer>();
				Camera camera = CameraFor(go.layer, false);
				if (renderer != null && renderer.enabled && camera != null)
				{
					output.WriteLine("  " + PathOf(go) + " at " + Point(camera.WorldToScreenPoint(go.transform.position)));
				}
				if (WhyNotTappable(go) == null)
				{
					tappable.Add(PathOf(go));
				}
			}
			output.WriteLine("tappable: " + string.Join(", ", tappable));
		}

		static string Point(Vector3 p)
		{
			return "(" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")";
		}

		// The object the name or path end stands for; lists the candidates and returns null when it isn't one.
		GameObject FindOne(string name)
		{
			List<GameObject> found = Engine.Objects.Where(go => Matches(PathOf(go), name)).ToList();
			if (found.Count == 1)
			{
				return found[0];
			}
			output.WriteLine(found.Count == 0 ? "nothing is called " + name : name + " names several: " + string.Join(", ", found.Select(PathOf)));
			return null;
		}

		static bool Matches(string path, string name)
		{
			return path == name || path.EndsWith("/" + name, StringComparison.Ordinal);
		}

		// A tap is taken where NGUI would take it: an active object with an enabled collider, seen by an enabled UICamera.
		public static string WhyNotTappable(GameObject go)
		{
			if (!go.active)
			{
				return "inactive";
			}
			if (go.collider == null || !go.collider.enabled)
			{
				return "no enabled collider";
			}
			return CameraFor(go.layer, true) == null ? "no UI camera takes its layer" : null;
		}

		// An enabled camera on an active object that draws the layer; with ui, one whose UICamera is enabled.
		static Camera CameraFor(int layer, bool ui)
		{
			foreach (Camera camera in UnityEngine.Object.FindSceneObjectsOfType(typeof(Camera)) as Camera[])
			{
				UICamera uiCamera = camera.GetComponent<UICamera>();
				if (camera.enabled && (camera.cullingMask & (1 << layer)) != 0 && (!ui || (uiCamera != null && uiCamera.enabled)))
				{
					return camera;
				}
			}
			return null;
		}

		// Names joined from the root; "(Clone)" is dropped and siblings that share a name are numbered from 1.
		public static string PathOf(GameObject go)
		{
			string path = DisplayName(go);
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = DisplayName(t.gameObject) + "/" + path;
			}
			return path;
		}

		static string DisplayName(GameObject go)
		{
			string name = go.name.Replace("(Clone)", string.Empty);
			IEnumerable<GameObject> siblings = go.transform.parent != null
				? go.transform.parent.Cast<Transform>().Select(t => t.gameObject)
				: Engine.Objects.Where(o => o.transform.parent == null);
			List<GameObject> same = siblings.Where(o => o.name.Replace("(Clone)", string.Empty) == name).ToList();
			return same.Count > 1 ? name + (same.IndexOf(go) + 1) : name;
		}
	}
}
