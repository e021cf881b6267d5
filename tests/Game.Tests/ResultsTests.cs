/*
 * Plays world 1, level index 0, to a three-headshot win and checks the results screen, saved
 * progress and the rank-up reward. It then goes through FacebookPlugin's friend list, gifts,
 * requests and posts. A second test calls SetPostMatch directly to check how score, cash, stars
 * and rank are saved across wins, a loss and the premium model.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ResultsTests : LevelPlay
	{
		[Fact]
		public void ScoreStarsRankFriendsGiftsAndNext()
		{
			Open(1, 0);
			FacebookPlugin.instance.AddFriend("f1", "Ann Lee", 900);
			FacebookPlugin.instance.AddRequest("f2", "Bob Ray");
			// Each shot aims at a screen point and waits a second before firing; the three
			// headshots are expected to give 880 points and 54 cash.
			Do("wait 2", "aim 480 138", "wait 1", "tap ButtonFire", "aim 180 138", "wait 1", "tap ButtonFire");
			Do("wait 3", "aim 780 138", "wait 1", "tap ButtonFire", "wait 1.2");
			Assert.Equal("Mission completed", Text("Results/Title"));
			Assert.Equal("880", Text("Results/Score"));
			Assert.Equal("3", Text("Results/Kills"));
			Assert.Equal("3", Text("Results/Headshots"));
			Assert.Equal("54", Text("Results/Cash"));
			Assert.Equal(Color.white, Find<UISprite>("Stars/Star1").color);
			Assert.Equal(Color.black, Find<UISprite>("Stars/Star2").color);
			// Expected in order: level score, level stars, cash, ranking XP, ranking level, total
			// score and world 1 progress, which the win moves to 1.
			Assert.Equal(new int[] { 880, 1, 54, 64, 2, 880, 1 }, new int[] { GameKeys.GetLevelScore(1, 0), GameKeys.GetLevelStars(1, 0),
				GameKeys.GetCash(), (int)GameKeys.GetRankingXP(), GameKeys.GetRankingLevel(), GameKeys.GetTotalScore(), GameKeys.GetWorldProgress(1) });
			Assert.Equal(0.63f, Bar("Results/XPBar"), 2);

			// Reaching Private pays 200, so cash goes 54 → 254.
			Do("tap ButtonNext");
			Assert.Equal("Private", Text("RankUp/RankTitle"));
			Assert.Equal("+200", Text("RankUp/Reward"));
			Assert.Equal(254, GameKeys.GetCash());
			Assert.Contains("Posted: I reached the rank of Private!", Do("tap ButtonPostLevelUp"));
			Do("tap ButtonDismissLevelUp", "tap ButtonConnectFacebook", "wait 0.1");
			// The friend row shows the first name only, and the player's own row comes second with
			// 880 below the friend's 900.
			Assert.Equal("Ann", Text("FriendRow1/Name"));
			Assert.Equal("900", Text("FriendRow1/Score"));
			Assert.Equal("Player", Text("FriendRow2/Name"));
			Assert.NotNull(Find<UITexture>("FriendRow1/Picture").mainTexture);
			Do("tap FriendRow1/ButtonSendGift");
			Assert.Contains(FacebookPlugin.instance.requests, r => r.toID == "f1");
			Do("tap ButtonGetRequests");
			Assert.Equal("Bob", Text("RequestRow/Name"));
			// Accepting Bob's request adds one grenade_2 and removes his request.
			Do("tap ButtonGetGift", "tap ButtonDismissRequests");
			Assert.Equal(1, GameKeys.GetItemAmount("grenade_2"));
			Assert.DoesNotContain(FacebookPlugin.instance.requests, r => r.fromID == "f2");
			Assert.Contains("Posted: I scored 880 points!", Do("tap ButtonPostHighScore"));
			Do("tap ButtonNext");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			NoErrors();
		}

		[Fact]
		public void ScoreCashStarsAndXPFormulas()
		{
			// The saved total after the 700-point win is 1200, the earlier 500 in world 1 plus
			// 700.
			GameKeys.SetLevelScore(1, 3, 500);
			Open(2, 4);
			Do("key Return");
			Assert.Equal("700", Text("Results/Score"));
			Assert.Equal("80", Text("Results/Cash"));
			Assert.Equal(new[] { 1200, 80, 1, 2 }, Saved());
			Assert.Equal(0.5f, Bar("Results/XPBar"), 3);
			Do("tap ButtonNext", "tap ButtonDismissLevelUp", "tap ButtonConnectFacebook", "wait 0.1");
			Assert.Equal("Invite your friends and compare scores.", Text("FriendsLabel"));
			PostMatchController post = Find<PostMatchController>("HUD/PostMatch");
			// A direct win scoring 1350 replaces the level's 700, so the total becomes 500 + 1350
			// = 1850 and the level reaches 2 stars.
			post.SetPostMatch(true, 820, -100, 25, 4, 0f, 90f, 3, 7);
			Assert.Equal("1350", Text("Results/Score"));
			Assert.Equal("177", Text("Results/Cash"));
			Assert.Equal(new[] { 1850, 457, 2, 3 }, Saved());
			// A loss shows 0, leaves total and stars as they were, and the rank still rises to 4.
			post.SetPostMatch(false, 50, -800, 0, 0, 0f, 100f, 1, 0);
			Assert.Equal("0", Text("Results/Score"));
			Assert.Equal("Mission failed", Text("Results/Title"));
			Assert.Equal(new[] { 1850, 467, 2, 4 }, Saved());
			// In premium at rank 10 a win pays 130 cash and the rank stays 10.
			Constants.businessModel = Constants.BUSINESS_MODEL.PREMIUM;
			PlayerPrefs.SetInt(GameKeys.RANKING_LEVEL, 10);
			post.SetPostMatch(true, 0, 0, 0, 0, 0f, 100f, 0, 10);
			Assert.Equal("130", Text("Results/Cash"));
			Assert.Equal(10, GameKeys.GetRankingLevel());
		}

		// Total score, cash, stars of the level and rank.
		static int[] Saved()
		{
			return new[] { GameKeys.GetTotalScore(), GameKeys.GetCash(), GameKeys.GetLevelStars(2, 4), GameKeys.GetRankingLevel() };
		}
	}
}
