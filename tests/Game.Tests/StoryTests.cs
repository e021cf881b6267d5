/*
 * For each of the six worlds, opens its first level to check the start line, then a later level to
 * check the end line and the results screen. Said reads whichever speech label is showing.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StoryTests : LevelPlay
	{
		[Fact]
		public void IntroAndOutroOfEachWorld()
		{
			for (int w = 1; w <= 6; w++)
			{
				Open(w, w == 1 ? 1 : 0);
				Said("world" + w + "_blah_start");
				Assert.False(Active("HUD/PanelHUD"));
				// A tap one second in is not taken. After 0.6 more seconds the tap closes the
				// story, time runs again and the HUD returns.
				Assert.Contains("not taken", Do("wait 1", "tap StoryDismiss"));
				Do("wait 0.6", "tap StoryDismiss");
				Assert.Equal(1f, Time.timeScale);
				Assert.False(Active("HUD/Story"));
				Assert.True(Active("HUD/PanelHUD"), "the level starts");

				Open(w, 9);
				Do("key Return");
				Said("world" + w + "_blah_end");
				Do("wait 1.6", "tap StoryDismiss");
				Assert.Equal("Mission completed", Text("Results/Title"));
				Assert.Equal(1, GameKeys.GetWorldEnabled(2));
			}
			NoErrors();
		}

		// The story shows the line (the captain's or the enemy's) with time stopped.
		void Said(string key)
		{
			UILabel captain = Find<UILabel>("Story/CaptainSpeech");
			// The captain's label is read when enabled, else the enemy's. The text must be the
			// localized value, not the bare key.
			string said = captain.enabled ? captain.text : Text("Story/EnemySpeech");
			Assert.NotEqual(key, said);
			Assert.Equal(Localization.instance.Get(key), said);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Active("HUD/Story"));
		}
	}
}
