/*
 * Pauses world 1, level index 0, and checks that resume, restart, store and quit each set the time
 * scale, HUD and scene as expected. It then ends a level with the Return key and follows the
 * results into the menu, where the next level is preselected and opens with its story intro.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PauseTests : LevelPlay
	{
		[Fact]
		public void PauseResumeRestartQuitStoreAndNextLevel()
		{
			Open(1, 0);
			// After one shot the clip shows 7; restarting reloads the scene, so it is back to 8.
			Do("wait 1", "tap ButtonFire");
			Assert.Contains("PanelPause/ButtonResume", Do("tap ButtonPause", "show"));
			Assert.Equal(0f, Time.timeScale);
			Assert.False(Active("HUD/PanelHUD"));
			Do("tap ButtonResume");
			Assert.Equal(1f, Time.timeScale);
			Assert.True(Active("HUD/PanelHUD"));
			Assert.Equal("7", Text("LabelAmmoHUD"));
			Do("tap ButtonPause", "tap ButtonRestart");
			Assert.Equal("Gameplay", Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("8", Text("LabelAmmoHUD"));

			// The store button leaves for the menu on the item panel; the next-panel tap there
			// starts the level again, so the pause and quit that follow come from Gameplay and
			// land on the world panel.
			Do("tap ButtonPause", "tap ButtonStore");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.True(Active("UIRoot/ItemPanel"));
			Assert.False(Active("UIRoot/WorldPanel"));
			Do("tap ButtonNextPanel", "tap ButtonPause", "tap ButtonQuit");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.True(Active("UIRoot/WorldPanel"));

			// Return ends the level; the first ButtonNext brings up the rank-up, which must be
			// dismissed before the second ButtonNext goes to the menu.
			Do("tap LevelButton1", "tap ButtonNextPanel", "tap ButtonNextPanel", "tap ButtonNextPanel", "key Return", "wait 0.2");
			Do("tap ButtonNext", "tap ButtonDismissLevelUp", "tap ButtonNext");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal("level_selected", Find<UISprite>("LevelButton2/Background").spriteName);
			Do("tap ButtonNextPanel", "tap ButtonNextPanel", "tap ButtonNextPanel");
			Assert.True(Active("HUD/Story"), "the next level, world 1 stage 2, opens with its intro");
			NoErrors();
		}
	}
}
