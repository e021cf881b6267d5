/*
 * Launches a fresh run in Portuguese (language 1) and checks that it opens Gameplay with the
 * captain's tutorial text and the replacement font. It then goes from the menu into a level,
 * pauses, and quits. It expects the pause to zero the time scale and quitting to restore it and
 * drop the GameManager. The menu's kept singletons must be the very same objects afterwards.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FlowTests : MenuPlay
	{
		[Fact]
		public void StartAndSceneFlow()
		{
			GameKeys.SetLanguage(1);
			Launch();
			Assert.Equal("Gameplay", Application.loadedLevelName);
			Assert.Equal("BEM-VINDO, SOLDADO! EU SOU SEU CAPITAO.", Text("Tutorial/Captain/Text"));
			Assert.Equal("Font_Ocidental", SwitchFont.instance.fonts[0].replacement.name);

			Menu(0);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			LevelManager levelManager = LevelManager.instance;
			IAP iap = IAP.instance;
			PopupGetCash popup = PopupGetCash.instance;
			Do("tap LevelButton1", "tap ButtonNextPanel", "tap ButtonNextPanel", "tap ButtonNextPanel");
			Assert.Equal("Gameplay", Application.loadedLevelName);
			Assert.Null(Find<MainMenuEventReceiver>("MainMenu"));
			Assert.NotNull(Find<GameManager>("GameManager"));
			Do("wait 0.5", "tap ButtonPause");
			Assert.Equal(0f, Time.timeScale);
			Do("tap ButtonQuit");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Find<GameManager>("GameManager"));
			// The references taken before entering the level are compared by identity after the
			// round trip, so a second LevelManager made on returning fails both this and the
			// single-instance count below.
			Assert.True(levelManager == LevelManager.instance && levelManager != null, "the level manager was not kept");
			Assert.True(iap == IAP.instance && iap != null && popup != null && LoadingManager.instance != null);
			Assert.True(Localization.instance != null && Flurry.instance != null && ChartBoost.instance != null);
			Assert.Single(Object.FindSceneObjectsOfType(typeof(LevelManager)));
			Assert.True(Tappable("WorldCard1"));
			NoErrors();
		}
	}
}
