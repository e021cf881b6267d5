/*
 * Builds scene objects in code: plain objects placed under a parent, components, labels, sprites,
 * tap buttons, cameras, the store's six items and one blank sprite atlas. Register installs an
 * atlas factory and adds named sprite slots, each 64 pixels square, in rows of 16. Sprite and Make
 * hand out the atlas field, which stays null until that factory has run. Fill uses reflection to
 * give a component's empty serialized fields new objects built by Make.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	// What the scenes are built from: objects, widgets, buttons, cameras and the one blank atlas.
	public static class Kit
	{
		public const int WorldLayer = 0, UILayer = 8, TutorialLayer = 10, AimLayer = 11;
		const int SpriteSize = 64, AtlasColumns = 16;

		public static UIAtlas atlas;

		// The blank atlas: every sprite the scripts, the data and the language files name, each of one plain size.
		public static void Register()
		{
			Engine.RegisterPrefab("UI/Atlas", () =>
			{
				atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
				atlas.spriteMaterial = new Material(null);
				// The texture is 16 × 64 = 1024 pixels wide and 64 × 64 = 4096 high, which is room
				// for 16 columns and 64 rows of sprites, 1024 in all.
				atlas.spriteMaterial.mainTexture = new Texture2D(SpriteSize * AtlasColumns, SpriteSize * 64);
				return atlas.gameObject;
			});
			AddSprites(
				"world1_card", "world2_card", "world3_card", "world4_card", "world5_card", "world6_card",
				"world1_boss", "world2_boss", "world3_boss", "world4_boss", "world5_boss", "world6_boss",
				"pistol_icon", "shotgun_icon", "smg_icon", "rifle_icon",
				"armor_1_icon", "armor_1_icon2", "armor_1_icon3", "armor_1_big", "armor_1_big2", "armor_1_big3",
				"grenade_1_icon", "grenade_1_big", "grenade_2_icon", "grenade_2_big", "grenade_3_icon", "grenade_3_big",
				"medkit_1_icon", "medkit_1_big", "revive_1_icon", "revive_1_big", "cash_icon");
		}

		public static void AddSprites(params string[] names)
		{
			foreach (string name in names)
			{
				// A name already in the list is skipped, so repeated calls and duplicate names add
				// no second slot and keep earlier positions.
				if (atlas.spriteList.Exists(s => s.name == name))
				{
					continue;
				}
				int index = atlas.spriteList.Count;
				UIAtlas.Sprite sprite = new UIAtlas.Sprite();
				sprite.name = name;
				// The slot follows the list's count: the 18th sprite has index 17, column 17 % 16
				// = 1 and row 17 / 16 = 1, so its rect starts at (64, 64).
				sprite.outer = new Rect((index % AtlasColumns) * SpriteSize, (index / AtlasColumns) * SpriteSize, SpriteSize, SpriteSize);
				atlas.spriteList.Add(sprite);
			}
		}

		// The six items the store sells and the equipment panel uses, in the store's order, named after their ids.
		public static ItemInformation[] Items(Transform parent)
		{
			ItemInformation[] items = new ItemInformation[6];
			// Each item fills a fixed index. Only armor is upgradable, with three armor values,
			// icon sets for its three levels and two upgrade prices.
			PowerUpController armor = Item(items, 0, "armor_1", 300, parent);
			armor.armor = new float[] { 20f, 40f, 60f };
			items[0].upgrade = true;
			items[0].upgradePrices = new int[] { 300, 600 };
			// These replace the single-name icon arrays that Item built from the id.
			items[0].itemIconName = new string[] { "armor_1_icon", "armor_1_icon2", "armor_1_icon3" };
			items[0].itemBigIconName = new string[] { "armor_1_big", "armor_1_big2", "armor_1_big3" };
			PowerUpController grenade = Item(items, 1, "grenade_1", 200, parent);
			grenade.isGranade = true;
			grenade.damage = 100;
			PowerUpController stun = Item(items, 2, "grenade_2", 250, parent);
			stun.isGranade = true;
			stun.damage = 10;
			stun.stunEffect = true;
			stun.stunDuration = 3f;
			PowerUpController smoke = Item(items, 3, "grenade_3", 250, parent);
			smoke.isGranade = true;
			smoke.smokeEffect = true;
			smoke.smokeDuration = 10f;
			smoke.smokeMissChance = 60f;
			Item(items, 4, "medkit_1", 150, parent).bonusHealth = 50f;
			// revive_1 keeps only its price and its default icon names.
			Item(items, 5, "revive_1", 400, parent);
			return items;
		}

		static PowerUpController Item(ItemInformation[] items, int index, string id, int price, Transform parent)
		{
			GameObject go = Obj(id, parent);
			// ItemInformation and PowerUpController share one object, so a caller holding either
			// can reach the other with GetComponent.
			items[index] = go.AddComponent<ItemInformation>();
			items[index].itemID = id;
			items[index].price = price;
			items[index].itemIconName = new string[] { id + "_icon" };
			items[index].itemBigIconName = new string[] { id + "_big" };
			return go.AddComponent<PowerUpController>();
		}

		public static GameObject Obj(string name, Transform parent)
		{
			return Obj(name, parent, Vector3.zero);
		}

		// A new object under parent (on the parent's layer) at a local position.
		public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				// Without a parent, the object keeps the default layer and stays at the scene
				// root.
				go.layer = parent.gameObject.layer;
				go.transform.parent = parent;
			}
			// Local position is set after parenting, so it is relative to the parent.
			go.transform.localPosition = localPosition;
			return go;
		}

		public static T Add<T>(string name, Transform parent) where T : Component
		{
			return Obj(name, parent).AddComponent<T>();
		}

		public static UILabel Label(string name, Transform parent, string text)
		{
			UILabel label = Add<UILabel>(name, parent);
			label.text = text;
			return label;
		}

		public static T Sprite<T>(string name, Transform parent, string spriteName) where T : UISprite
		{
			T sprite = Add<T>(name, parent);
			sprite.atlas = atlas;
			sprite.spriteName = spriteName;
			return sprite;
		}

		// A tappable object whose tap sends function to target (its own object where target is null).
		public static GameObject Button(string name, Transform parent, GameObject target, string function)
		{
			GameObject button = Obj(name, parent);
			// Taps hit this 64 × 64 collider; with a null function, the button gets only the
			// collider.
			button.AddComponent<BoxCollider>().size = new Vector3(SpriteSize, SpriteSize, 1f);
			if (function != null)
			{
				Message(button, target, function, UIButtonMessage.Trigger.OnClick);
			}
			return button;
		}

		public static UIButtonMessage Message(GameObject button, GameObject target, string function, UIButtonMessage.Trigger trigger)
		{
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = function;
			message.trigger = trigger;
			return message;
		}

		// An orthographic camera one world unit a pixel that draws the layers in mask; a UI camera also takes taps.
		public static Camera Camera(string name, Transform parent, int mask, bool ui)
		{
			Camera camera = Add<Camera>(name, parent);
			camera.orthographic = true;
			// Half the screen height as the orthographic size shows Screen.height units from top
			// to bottom: a 768-pixel screen gives size 384 and 768 visible units.
			camera.orthographicSize = Screen.height / 2f;
			camera.cullingMask = mask;
			// At z = -100, objects at z = 0 sit 100 units in front of the camera.
			camera.transform.localPosition = new Vector3(0f, 0f, -100f);
			if (ui)
			{
				camera.gameObject.AddComponent<UICamera>();
			}
			return camera;
		}

		// Gives the component's unset widget, transform, game object, collider, effect and sound fields (and the empty
		// slots of such arrays) plain new objects named after the fields, under parent.
		public static void Fill(Component component, Transform parent)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Only fields Unity would serialize are touched: public ones, or those marked
				// SerializeField.
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
				{
					continue;
				}
				if (field.FieldType.IsArray)
				{
					Array array = field.GetValue(component) as Array;
					// A null array is left null and only its empty slots are filled, each named
					// after the field plus its index, so a field named targets yields targets0,
					// targets1 and so on.
					for (int i = 0; array != null && i < array.Length; i++)
					{
						if (array.GetValue(i) == null)
						{
							object made = Make(field.FieldType.GetElementType(), field.Name + i, parent);
							if (made != null)
							{
								array.SetValue(made, i);
							}
						}
					}
				}
				else if (field.GetValue(component) == null)
				{
					object made = Make(field.FieldType, field.Name, parent);
					if (made != null)
					{
						field.SetValue(component, made);
					}
				}
			}
		}

		static object Make(Type type, string name, Transform parent)
		{
			if (type == typeof(GameObject))
			{
				return Obj(name, parent);
			}
			if (type == typeof(Transform))
			{
				return Obj(name, parent).transform;
			}
			if (type == typeof(AudioClip))
			{
				// Audio clips are assets, not components, so they get no object under parent.
				AudioClip clip = new AudioClip();
				clip.name = name;
				return clip;
			}
			if (type == typeof(Collider))
			{
				type = typeof(BoxCollider);
			}
			// A type that is not a component from GameObject's own assembly, that is abstract, or
			// that is Camera, UIAtlas or UIFont gets null, and Fill then leaves that field or slot
			// unset.
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.Assembly != typeof(GameObject).Assembly || type == typeof(Camera) || type == typeof(UIAtlas) || type == typeof(UIFont))
			{
				return null;
			}
			Component made = Obj(name, parent).AddComponent(type);
			if (made is UISprite)
			{
				((UISprite)made).atlas = atlas;
			}
			if (made is BoxCollider)
			{
				((BoxCollider)made).size = new Vector3(SpriteSize, SpriteSize, 1f);
			}
			return made;
		}
	}
}
