/*
 * Plays the first-run tutorial through its lessons in the order the game shows them, performing
 * between lessons the actions each one asks for, then replays the level for the equipment lessons.
 * Lesson checks the captain's panel against the localized lesson text, formatted with
 * GameConstants.InitialAmmo, upper-cased and with "##" turned into line breaks. The second test
 * repeats the same steps up to lesson 6 and shows that shooting the civilian brings lesson 6 back.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests : LevelPlay
	{
		[Fact]
		public void FirstRunLessonsInOrder()
		{
			Launch();
			Lesson("tutorial1");
			Do("wait 1.1", "tap TutorialContinue");
			Lesson("tutorial2");
			Do("wait 1.1", "tap TutorialContinue");
			Lesson("tutorial3");
			Do("wait 1.1", "tap TutorialContinue");
			Assert.False(Active("Tutorial/Captain"));
			// Moving the aim twice brings up lesson 4.
			Do("aim 300 300", "aim 600 500");
			Lesson("tutorial4");
			Do("wait 1.1", "tap TutorialContinue", "wait 2", "aim 180 105", "wait 1", "tap ButtonFire", "wait 0.5", "tap ButtonFire", "wait 2");
			Lesson("tutorial5");
			Do("tap TutorialContinue", "wait 1.5", "aim 180 105", "wait 1", "tap ButtonFire", "wait 0.6", "tap ButtonFire", "wait 2");
			// The lessons run 5, 14, 15, 6, so the checks follow the game's order, not the order
			// of the key numbers.
			Lesson("tutorial14");
			Do("tap TutorialContinue", "aim 215 145", "wait 1", "tap ButtonFire", "wait 1.1");
			Lesson("tutorial15");
			Do("tap TutorialContinue", "aim 180 140", "wait 1", "tap ButtonFire", "wait 2");
			Lesson("tutorial6");
			// After lesson 6, an 8-second wait brings lesson 7.
			Do("tap TutorialContinue", "wait 8");
			Lesson("tutorial7");
			Do("tap TutorialContinue", "wait 1.5", "aim 180 140", "wait 1", "tap ButtonFire", "aim 480 140", "wait 1", "tap ButtonFire", "wait 1.5");
			// Lesson 10 comes with time stopped and an empty clip. 2.5 seconds after continuing,
			// the clip is back at 8.
			Lesson("tutorial10");
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("0", Text("LabelAmmoHUD"));
			Do("tap TutorialContinue", "wait 2.5");
			Assert.Equal("8", Text("LabelAmmoHUD"));
			Do("aim 780 140", "wait 1", "tap ButtonFire", "aim 480 140", "wait 1", "tap ButtonFire", "wait 1.5");
			Lesson("tutorial8");
			// By lesson 8 the gameplay part is recorded as ended, and at lesson 9 the stored
			// pistol ammo is 100.
			Assert.Equal(1, GameKeys.GetTutorialGameplayEnded());
			Do("wait 1", "tap TutorialContinue", "wait 1.5");
			Lesson("tutorial9");
			Assert.Equal(100, GameKeys.GetWeaponAmmo("pistol"));
			Do("tap TutorialContinue", "wait 2.5", "aim 180 140", "wait 1", "tap ButtonFire", "aim 780 140", "wait 1", "tap ButtonFire", "wait 3",
				"aim 480 140", "wait 1", "tap ButtonFire", "wait 2");
			// The three final shots end the level with a score of 880.
			Assert.Equal("880", Text("Results/Score"));

			// Played again, the level first shows the equipment and the bars, with time stopped.
			Do("tap ButtonNext", "tap ButtonDismissLevelUp", "tap ButtonReplay");
			Lesson("tutorial11");
			Assert.Equal(0f, Time.timeScale);
			Do("wait 1.1", "tap TutorialContinue");
			Lesson("tutorial12");
			Do("wait 1.1", "tap TutorialContinue");
			Lesson("tutorial13");
			Do("wait 1.1", "tap TutorialContinue");
			// After lesson 13 time runs again, the equipment tutorial is recorded, and a regular
			// enemy appears from the pool.
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(1, GameKeys.GetEquipTutorial());
			Assert.Contains("EnemyPool/Enemy_Regular", Do("wait 1", "show"));
			NoErrors();
		}

		[Fact]
		public void ShootingTheCivilianRepeatsItsLesson()
		{
			Launch();
			Do("wait 1.1", "tap TutorialContinue", "wait 1.1", "tap TutorialContinue", "wait 1.1", "tap TutorialContinue", "aim 300 300", "aim 600 500",
				"wait 1.1", "tap TutorialContinue", "wait 2", "aim 180 105", "wait 1", "tap ButtonFire", "wait 0.5", "tap ButtonFire", "wait 2",
				"tap TutorialContinue", "wait 1.5", "aim 180 105", "wait 1", "tap ButtonFire", "wait 0.6", "tap ButtonFire", "wait 2",
				"tap TutorialContinue", "aim 180 140", "wait 1", "tap ButtonFire", "wait 2");
			Lesson("tutorial6");
			// Aiming at (230, 237) hits the civilian, which shows -100. Lesson 6 then shows again,
			// and the civilian stands at (230, 325).
			Do("tap TutorialContinue", "aim 230 237", "wait 1", "tap ButtonFire", "wait 1.5");
			Assert.Equal("-100", Text("HeadshotEffect/Accurate"));
			Lesson("tutorial6");
			Assert.Contains("Enemy_tutorialCivilian/Sprite at (230, 325)", Do("wait 1", "show"));
			Do("tap TutorialContinue", "wait 8");
			Lesson("tutorial7");
		}

		void Lesson(string key)
		{
			Assert.True(Active("Tutorial/Captain"), key);
			// The localized text is a format string that takes the initial ammo count, and "##" in
			// it marks a line break in the label.
			Assert.Equal(string.Format(Localization.instance.Get(key), GameConstants.InitialAmmo).ToUpper().Replace("##", "\n"), Text("Tutorial/Captain/Text"));
		}
	}
}
