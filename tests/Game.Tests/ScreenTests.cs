/*
 * Checks screen helpers in both scenes. In the menu: the map clip panel and layout, the options
 * popup fading its language buttons, world scrolling, item tabs and the get-cash popup. In
 * gameplay: the aim camera, background scale, music volume, the headshot label fade and the reload
 * dial. The other tests pin the restore button per build, repeated get-cash popups, the headshot
 * label's pivot, the aim viewport and sound calls.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ScreenTests : LevelPlay
	{
		[Fact]
		public void HelpersInBothScenes()
		{
			// A saved volume of 0.5 is set before launch; the looping gameplay music is expected
			// at 0.3.
			GameKeys.SetAudioVolume(0.5f);
			LaunchMenu();
			Do("wait 0.1");
			UIPanel map = Find<UIPanel>("WorldPanel/MapPanel");
			Assert.Equal(new Vector4(0f, 0f, 960f, 256f), map.clipRange);
			Assert.Equal(-128f, map.transform.localPosition.y);
			Assert.Equal(new Vector2(480f, 320f), (Vector2)Find<Transform>("UIRoot/Options").position);
			// The Google build drops the restore button; the carriers build keeps it under
			// Options.
			Assert.Null(Find<Transform>("ButtonRestore"));
			// The language buttons stay unclickable and transparent while the popup is closed;
			// each options tap toggles it, and 0.5 s is enough for the fade.
			Collider english = Find<Transform>("LanguagePopup/English").gameObject.collider;
			Assert.False(english.enabled);
			Do("tap ButtonOptions", "wait 0.5");
			Assert.True(english.enabled);
			Assert.Equal(1f, Find<UILabel>("LanguagePopup/English").alpha);
			Do("tap ButtonOptions", "wait 0.5");
			Assert.False(english.enabled);
			Assert.Equal(0f, Find<UILabel>("LanguagePopup/English").alpha);

			Transform grid = Find<Transform>("MapPanel/MapGrid");
			// Each world step is given 1.1 s; one step forward puts the grid at x = −200, and two
			// steps back at −1200.
			Do("tap ButtonNextWorld", "wait 1.1");
			Assert.Equal(-200f, grid.localPosition.x);
			Do("tap ButtonPreviousWorld", "wait 1.1", "tap ButtonPreviousWorld", "wait 1.1");
			Assert.Equal(-1200f, grid.localPosition.x);

			Do("tap LevelButton1", "tap ButtonNextPanel", "tap ButtonNextPanel", "tap TabCash");
			Assert.True(Active("ItemPanel/CashTab"));
			Assert.False(Active("ItemPanel/ItemsTab"));
			Assert.Equal("tab_active", Find<UISprite>("TabCash/Sprite").spriteName);
			Assert.Equal("tab_passive", Find<UISprite>("TabItems/Sprite").spriteName);
			Do("tap TabItems", "tap ItemCard1/ButtonBuy");
			Assert.True(Active("PopupGetCash"));
			Do("tap ButtonClose");
			Assert.False(Active("PopupGetCash"));

			Do("tap ButtonNextPanel");
			Camera aim = Find<Camera>("AimRoot/AimCamera");
			Assert.Equal(new Rect(0f, 0f, 1f, 1f), aim.rect);
			Assert.Equal(320f, aim.orthographicSize);
			Assert.Equal(new Vector3(64f, 64f, 1f), Find<Transform>("Background").localScale);
			AudioSource music = System.Array.Find(GameManager.instance.GetComponentsInChildren<AudioSource>(true), a => a.loop);
			Assert.Equal(0.3f, music.volume, 3);

			// 0.1 s after the shot the points are still fading in, by 0.4 s they are fully shown,
			// and by 1.9 s they are gone.
			Do("wait 2", "aim 180 138", "wait 1", "tap ButtonFire", "wait 0.1");
			UILabel points = Find<UILabel>("HeadshotEffect/Points");
			Assert.InRange(points.alpha, 0.1f, 0.9f);
			Do("wait 0.3");
			Assert.Equal(1f, points.alpha);
			Do("wait 1.5");
			Assert.Equal(0f, points.alpha);
			Do("tap ButtonReload", "wait 0.5");
			// Half a second into a reload the icon has turned to about 270 degrees.
			Assert.InRange(Find<Transform>("ReloadProgress/Icon").eulerAngles.z, 260f, 275f);
			NoErrors();
		}

		[Fact]
		public void RemovalPerVersionAndPopupRules()
		{
			Constants.version = Constants.VERSION.Carriers;
			LaunchMenu();
			Assert.NotNull(Find<Transform>("Options/ButtonRestore"));
			int dismissed = 0;
			// Two callbacks, then a show without one: the two closes run callbacks twice in total
			// and leave the popup hidden.
			PopupGetCash.instance.Show(() => dismissed++);
			PopupGetCash.instance.Show(() => dismissed++);
			Do("tap ButtonClose");
			PopupGetCash.instance.Show();
			Do("tap ButtonClose");
			Assert.Equal(2, dismissed);
			Assert.False(Active("PopupGetCash"));
		}

		[Fact]
		public void HeadshotLabelViewportAndSoundRules()
		{
			Open(1, 0);
			HeadshotLabelEffect effect = GameManager.instance.headshotEffect;
			// The label is placed 150 below the given point (300 → 150); a point right of centre
			// gives a top-right pivot, left of centre top-left, and the centre top.
			effect.StartEffect(new Vector3(400f, 300f, 10f));
			Assert.Equal(new Vector3(400f, 150f, 10f), effect.transform.position);
			Assert.Equal(UIWidget.Pivot.TopRight, effect.labels[1].pivot);
			effect.StartEffect(new Vector3(-400f, 0f, 10f));
			Assert.Equal(UIWidget.Pivot.TopLeft, effect.labels[0].pivot);
			effect.StartEffect(Vector3.zero);
			Assert.Equal(UIWidget.Pivot.Top, effect.labels[0].pivot);

			// View corners at ±240, ±160 shrink the aim camera to the middle half of the screen
			// and, after a frame, its orthographic size from 320 to 160.
			Find<Transform>("AimRoot/ViewTopLeft").localPosition = new Vector3(-240f, 160f, 0f);
			Find<Transform>("AimRoot/ViewBottomRight").localPosition = new Vector3(240f, -160f, 0f);
			Do("wait 0.1");
			Camera aim = Find<Camera>("AimRoot/AimCamera");
			Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), aim.rect);
			Assert.Equal(160f, aim.orthographicSize);

			AudioSource source = GameManager.instance.audioSourcePowerUp;
			AudioClip clip = new AudioClip();
			// Music asked at 0.5 plays at 0.3 on the source; a sound with a null clip while the
			// listener is muted leaves the music clip in place.
			AudioManager.PlayMusic(clip, source, true, 0.5f);
			Assert.Equal(0.3f, source.volume, 3);
			AudioListener.volume = 0f;
			AudioManager.PlaySound(null, source, false, 1f);
			Assert.Same(clip, source.clip);
		}
	}
}
