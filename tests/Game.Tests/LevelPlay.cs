/*
 * Opens a chosen world and level from the menu with stocked items and reads HUD bars.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Plays a gameplay level chosen in the main menu, both tutorials done.
	public abstract class LevelPlay : Play
	{
		/// <summary>
		/// Items come as name/amount pairs that overwrite saved amounts; level is an index, so
		/// index 0 taps LevelButton1.
		/// </summary>
		protected void Open(int world, int level, params string[] items)
		{
			GameKeys.SetWorldEnabled(world);
			GameKeys.SetWorldProgress(world, level, true);
			for (int i = 0; i + 1 < items.Length; i += 2)
			{
				GameKeys.SetItemAmount(items[i], int.Parse(items[i + 1]), true);
			}
			LaunchMenu();
			Do("wait 0.1", "tap WorldCard" + world, "tap LevelButton" + (level + 1), "tap ButtonNextPanel", "tap ButtonNextPanel", "tap ButtonNextPanel");
			Assert.Equal("Gameplay", Application.loadedLevelName);
		}

		protected static float Bar(string path)
		{
			return Find<UISlider>(path).sliderValue;
		}
	}
}
