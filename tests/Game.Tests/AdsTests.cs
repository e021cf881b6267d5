/*
 * Drives the game through its menu and the first level with scripted taps, keys and waits. It
 * checks the printed log for ad placements, interstitials and analytics events, checks the time
 * scale while an ad shows, and checks the ad token and secret chosen for each store build.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AdsTests : MenuPlay
	{
		const string Play1 = "tap LevelButton1";

		[Fact]
		public void AdsAndAnalyticsAroundALevel()
		{
			Menu(150);
			Assert.Contains("Ad placement 'game_launch' shown", output.ToString());
			Assert.Equal(1f, Time.timeScale);
			// The purchase event is looked for only in the text that Do returns for these steps,
			// not in the whole log.
			string bought = Do(Play1, ToItems, ToItems, "tap ItemCard5/ButtonBuy");
			Assert.Contains("Analytics event '_item_soft_purchase_' { Item = medkit_1 }", bought);
			string played = Do(ToItems, "key Return");
			Assert.Contains("Analytics event 'Level Progression' { Level Ended = World-1 Level-1 Stars-1 }", played);
			Assert.DoesNotContain("Interstitial", played);
			Assert.Contains("Interstitial shown at 'level_complete'", Do("tap ButtonNext", "tap ButtonDismissLevelUp"));
			NoErrors();
		}

		[Fact]
		public void NoInterstitialBeforeTheTutorialEnds()
		{
			Menu(0, Play1, ToItems, ToItems, ToItems, "key Return");
			// Clearing the tutorial flag just before leaving the results screen is the condition
			// under test: no interstitial follows, and the friends panel and replay button stay
			// offered.
			PlayerPrefs.SetInt(GameKeys.TUTORIAL_ENDED, 0);
			Assert.DoesNotContain("Interstitial", Do("tap ButtonNext", "tap ButtonDismissLevelUp"));
			Assert.True(Active("PostMatch/Friends") && Tappable("ButtonReplay"));
			NoErrors();
		}

		[Fact]
		public void AdPausesGameplayOnlyWhereAllowed()
		{
			Menu(0, Play1, ToItems, ToItems, ToItems, "wait 0.1");
			// canPauseGameplay is static, so finally puts it back to false even when an assert
			// fails.
			try
			{
				PlayHavenPlugin.canPauseGameplay = true;
				PlayHavenPlugin.instance.Request("game_launch");
				Assert.Equal(0f, Time.timeScale);
				Do("wait 0.02");
				Assert.Equal(1f, Time.timeScale);
				PlayHavenPlugin.canPauseGameplay = false;
				PlayHavenPlugin.instance.Request("game_launch");
				Assert.Equal(1f, Time.timeScale);
			}
			finally
			{
				PlayHavenPlugin.canPauseGameplay = false;
			}
			// Splitting on the marker gives one piece more than it has matches: two blank shows
			// give a length of 3, and an unknown placement must leave that count unchanged.
			int shown = output.ToString().Split("shown (blank").Length;
			PlayHavenPlugin.instance.Request("no_such_placement");
			Assert.Equal(shown, output.ToString().Split("shown (blank").Length);
			NoErrors();
		}

		// Below API level 8 the kept ad object removes its requesters and manager: nothing is requested or shown.
		[Fact]
		public void NoAdsBelowApiLevel8()
		{
			try
			{
				AndroidFrameworkVersion.level = 7;
				Menu(0);
				Assert.Contains("API Level 7: not calling PlayHaven", output.ToString());
				Assert.Empty(PlayHavenPlugin.instance.GetComponentsInChildren<PlayHavenContentRequester>(true));
				Assert.DoesNotContain("Ad placement", output.ToString());
				NoErrors();
			}
			finally
			{
				// The level is restored to 10 so that later tests do not inherit API level 7.
				AndroidFrameworkVersion.level = 10;
			}
		}

		[Fact]
		public void TokenAndSecretPerBuild()
		{
			Check(Constants.VERSION.iOS, PluginKeys.PlayHavenToken_iOS, PluginKeys.PlayHavenSecret_iOS);
			Check(Constants.VERSION.Google, PluginKeys.PlayHavenToken_Android, PluginKeys.PlayHavenSecret_Android);
			Check(Constants.VERSION.AndroidAmazon, PluginKeys.PlayHavenToken_AndroidAmazon, PluginKeys.PlayHavenSecret_AndroidAmazon);
		}

		/// <summary>
		/// Sets the static build version, then expects the token and secret pair that belongs to
		/// that build.
		/// </summary>
		static void Check(Constants.VERSION version, string token, string secret)
		{
			Constants.version = version;
			Assert.Equal(token, PlayHavenPlugin.GetToken());
			Assert.Equal(secret, PlayHavenPlugin.GetSecret());
		}
	}
}
