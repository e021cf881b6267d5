/*
 * Runs the end-of-level screens. SetPostMatch scores the match, saves score, stars, cash and
 * ranking XP, fills the result labels and schedules the star reveals. NextButton then steps
 * through an optional rank-up panel, a friends high-score screen and finally the next level, using
 * curScreen and showLevelUpRank as shared state. Facebook callbacks, subscribed while enabled,
 * fill the friends and gift-request grids.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostMatchController : MonoBehaviour
{
	#region
	enum PostmatchScreens
	{
		POST_MATCH,
		LEVEL_UP,
		FRIENDS
	}
	
	/// <summary>
	/// Holds the screen NextButton advances from; SetPostMatch resets it to POST_MATCH.
	/// </summary>
	private PostmatchScreens curScreen;
	
	public UISprite resultCharacter;
	
	public UILabel labelTitle;
	
	public UILabel labelRank;
	public UILabel labelScoreValue;
	public UILabel labelKillsValue;
	public UILabel labelAccuracyValue;
	public UILabel labelHealthValue;
	public UILabel labelCashValue;
	public UILabel labelHeadshotValue;
	
	public UILabel suggestionLabel;
	public SpriteList stars;
	public ParticleSystem[] starEffects;
	/// <summary>
	/// Index of the next star that ShowStar lights; it goes up by one per call.
	/// </summary>
	int starCount;
	
	private string characterVictory = "result_win_character";
	private string characterDefeat = "result_defeat_character";
	
	private string title_victory = "mission_completed";
	private string title_defeat = "mission_failed";
	
	private string sugestion_victory = "result_win_sugestion";
	private string sugestion_defeat = "result_defeat_sugestion";
	#endregion
	
	#region
	public UIDraggableCamera friendsCamera;
	public UIGrid friendsGrid;
	public GameObject friendsTemplate;
	
	public UIDraggableCamera requestCamera;
	public UIGrid requestsGrid;
	public GameObject requestsTemplate;
	
	public GameObject resultGroup;
	public GameObject friendsGroup;
	public GameObject levelupRankPanel;
	public GameObject requestsPanel;
	
	public UISprite item1Icon;
	public UILabel item1Label;
	public UILabel rankLabel;
	
	public UISlider xpProressBar;
	public GameObject connectFacebookButton;
	public UILabel friendsLabel;
	public TweenScale fbButtonTween;
	public GameObject replayButton;
	public GameObject recommendationBallon;
	#endregion
	
	/// <summary>
	/// Rank level read before any rank-up, so NextButton uses it to pick the reward and the next
	/// rank's title.
	/// </summary>
	private int level;
	private float limiar;
	
	/// <summary>
	/// Set when this match's XP crosses the threshold. It makes the next NextButton show the
	/// rank-up panel first.
	/// </summary>
	private bool showLevelUpRank;
	
	private int totalStars;
	private float intervalBetweenStars = 0.5f;
	
	/// <summary>
	/// Subscribes to Facebook results while this screen is active; OnDisable removes the same
	/// handlers, so a disabled screen gets no callbacks.
	/// </summary>
	void OnEnable() {
		if (FacebookPlugin.instance) {
			FacebookPlugin.instance.OnHighScoreReceived += HighScoreReceived;
			FacebookPlugin.instance.OnGiftReceivedEvent += GiftReceived;
		}
	}
	
	void OnDisable() {
		if (FacebookPlugin.instance) {
			FacebookPlugin.instance.OnHighScoreReceived -= HighScoreReceived;
			FacebookPlugin.instance.OnGiftReceivedEvent -= GiftReceived;
		}
	}
	
	/// <summary>
	/// Derives score, then cash, stars and XP from the raw match stats. All of these depend on the
	/// score after it is clamped at zero.
	/// </summary>
	public void SetPostMatch(bool victory, int headshotScore, int civilianPenalty, int civilianSaveCash, int kills, float accuracy, float health, int totalHeadshots, int extraCash)
	{	
		GameManager.instance.panelHUD.SetActiveRecursively(false);
		
		Localization loc = Localization.instance;
		
		// Health weighs 7 points per unit. Health 100, 300 headshot points and a -50 civilian
		// penalty give 700 + 300 - 50 = 950.
		int score = Mathf.RoundToInt(7f * health) + headshotScore + civilianPenalty;
		
		if (score < 0) {
			score = 0;
		}
		
		bool newScore = GameKeys.SetLevelScore(LevelManager.instance.selectedWorld, LevelManager.instance.selectedLevel, score);
		
		// The total is recomputed only when the level score was saved as new, summing 10 level
		// slots per world. It is posted to Facebook only if SetTotalScore returns true and the
		// session is valid.
		if (newScore) {
			int totalScore = 0;
			for (int w = 1; w <= LevelManager.instance.worldsXML.Length; w ++) {
				for (int l = 0; l < 10; l ++) {
					totalScore += GameKeys.GetLevelScore(w, l);
				}
			}
			if (GameKeys.SetTotalScore(totalScore) && FacebookPlugin.instance && FacebookPlugin.instance.IsSessionValid()) {
				FacebookPlugin.instance.PostHighScore(totalScore);
			}
		}
		
        // The world/level factor uses integer division. World 2, level index 4 gives (20 - 10 + 5)
        // / 15 + 1 = 2, so a score of 1500 yields 10 + civilianSaveCash + 150 before the premium
        // multiplier and extraCash.
        int cash = 10 + civilianSaveCash + Mathf.RoundToInt(score * 0.05f * (((((LevelManager.instance.selectedWorld * 10) - 10) + (LevelManager.instance.selectedLevel + 1)) / 15) + 1));

        if (Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM) {
            cash = (int)(cash * GameConstants.GoldMultiplierPremium);
        }

		cash += extraCash;
		
		GameKeys.SetCash(cash, false);
		
		totalStars = 0;
		
		// Only a victory earns stars: 1800 or more gives 3, 1350 or more gives 2, otherwise 1. A
		// defeat stores 0.
		if (victory) {
			if (score >= 1800) {
				totalStars = 3;
			} else if (score >= 1350) {
				totalStars = 2;
			} else {
				totalStars = 1;
			}
		}
		
		GameKeys.SetLevelStars(LevelManager.instance.selectedWorld, LevelManager.instance.selectedLevel, totalStars);
		
		labelScoreValue.text = score.ToString();
		labelKillsValue.text = kills.ToString();
		labelAccuracyValue.text = "+" + headshotScore.ToString();
		labelHealthValue.text = health.ToString() + "%";
		labelCashValue.text = cash.ToString();
		labelHeadshotValue.text = totalHeadshots.ToString();
		
		string title;
		string suggestion;
		
		if (victory) {
			title = loc.Get(title_victory);
			suggestion = loc.Get(sugestion_victory);
			resultCharacter.spriteName = characterVictory;
		} else {
			title = loc.Get(title_defeat);
			suggestion = loc.Get(sugestion_defeat);
			resultCharacter.spriteName = characterDefeat;
		}
		
		labelTitle.text = title;
		suggestionLabel.text = suggestion;
		
		// fade stars
		for (int i = 0; i < stars.list.Length; i ++) {
			stars.list[i].color = Color.black;
		}
		
		// The stars were blacked out above. Each earned star is then lit by a ShowStar call spaced
		// 0.5 s apart, so 3 stars light at 0.5, 1.0 and 1.5 s.
		for (int t = 0; t < totalStars; t ++) {
			Invoke("ShowStar", (t + 1) * intervalBetweenStars);
		}
		
		// flurry
		if (Flurry.instance) {
			Flurry.instance.ClearData();
			Flurry.instance.AddData("Level Ended", "World-" + LevelManager.instance.selectedWorld.ToString() + " Level-" + (LevelManager.instance.selectedLevel + 1).ToString() + " Stars-" + totalStars.ToString());
			Flurry.instance.SendData("Level Progression");
		}
		
		curScreen = PostmatchScreens.POST_MATCH;
		
		// Friends, requests and replay stay hidden until NextButton switches to the friends
		// screen.
		friendsGroup.SetActiveRecursively(false);
		friendsGrid.gameObject.SetActiveRecursively(false);
		
		requestsPanel.SetActiveRecursively(false);
		requestsGrid.gameObject.SetActiveRecursively(false);
		
		replayButton.SetActiveRecursively(false);
		
		// XP steps every 20 levels instead of 15 and adds a flat 20. World 1, level index 0 gives
		// (0 + 1) / 20 + 1 = 1, so a score of 1000 earns 50 + 20 = 70 XP.
		float xp = score * 0.05f * (((((LevelManager.instance.selectedWorld * 10) - 10) + (LevelManager.instance.selectedLevel + 1)) / 20) + 1) + 20f;
		
		GameKeys.SetRankingXP(xp);
		
		level = GameKeys.GetRankingLevel();
		limiar = CalcLimiar(level);
		
		// A rank-up is flagged only below the rank cap; level still holds the old rank for the
		// reward lookup.
		if (GameKeys.GetRankingXP() >= limiar && GameKeys.GetRankingLevel() < GameConstants.rankingLevelCap) {
			GameKeys.SetRankingLevel(1);
			showLevelUpRank = true;
		}
		
		if (GameKeys.GetTutorialMenuEnded() != 1) {
			recommendationBallon.SetActiveRecursively(false);
		}
		
		labelRank.text = Localization.instance.Get("ranking_" + GameKeys.GetRankingLevel().ToString());
		
		// The bar fraction is the XP above the previous rank's threshold, divided by the gap
		// between thresholds. Because CalcLimiar is linear, that gap equals RankingLimiar.
		xpProressBar.sliderValue = (CalcProgress(GameKeys.GetRankingLevel()) / (CalcLimiar(GameKeys.GetRankingLevel()) - CalcLimiar(GameKeys.GetRankingLevel() - 1)));
		
	}
	
	/// <summary>
	/// XP threshold for a rank: linear in the rank, offset by -50.
	/// </summary>
	float CalcLimiar(int limLevel) 
	{
		return GameConstants.RankingLimiar * limLevel - 50;
	}
	
	/// <summary>
	/// XP earned past the previous rank's threshold.
	/// </summary>
	float CalcProgress(int progLevel) 
	{
		return GameKeys.GetRankingXP() - CalcLimiar(progLevel - 1);
	}
	
	void ShowStar() {
		// The particle plays only if its object is active; the star sprite is lit either way.
		if (starEffects[starCount].gameObject.active) {
			starEffects[starCount].Play();
		}
		stars.list[starCount].color = Color.white;
		starCount ++;
	}
	
	/// <summary>
	/// Advances the flow. A pending rank-up comes first and grants its reward, as cash or as an
	/// item by rewardID. Otherwise the results screen moves to friends, and the friends screen
	/// loads the next level.
	/// </summary>
	void NextButton() {
		if (showLevelUpRank) {
			showLevelUpRank = false;
			// rankingRewards is indexed by the rank before the rank-up, so it needs an entry for
			// each rank below the cap.
			ShowLevelUpRank(Localization.instance.Get("ranking_" + (level + 1).ToString()),
                            GameConstants.rankingRewards[level].spriteName, 
                            GameConstants.rankingRewards[level].amount.ToString());
			if (GameConstants.rankingRewards[level].rewardID == "cash")
			{
				GameKeys.SetCash(GameConstants.rankingRewards[level].amount, false);
			}
			else
			{
				GameKeys.SetItemAmount(GameConstants.rankingRewards[level].rewardID, GameConstants.rankingRewards[level].amount, false);
			}
		}
		else if (curScreen == PostmatchScreens.POST_MATCH) {
			curScreen = PostmatchScreens.FRIENDS;

            // The interstitial shows only once the tutorial has ended.
            if (GameKeys.GetTutorialEnded() == 1 && ChartBoost.instance) ChartBoost.instance.ShowInterstitial("level_complete");
            
			resultGroup.SetActiveRecursively(false);
			
			friendsGroup.SetActiveRecursively(true);
			friendsGrid.gameObject.SetActiveRecursively(true);
			
			requestsPanel.SetActiveRecursively(false);
			requestsGrid.gameObject.SetActiveRecursively(false);
			
			// With a valid session the connect button is hidden and high scores are requested; the
			// reply comes through HighScoreReceived.
			if (FacebookPlugin.instance && FacebookPlugin.instance.IsSessionValid()) {
				connectFacebookButton.SetActiveRecursively(false);
				FacebookPlugin.instance.GetHighScore();
			}
			
			replayButton.SetActiveRecursively(true);
		} else if (curScreen == PostmatchScreens.FRIENDS) {
			GameManager.instance.NextLevel();
		}
	}
	
	void HighScoreReceived() {
		if (!friendsGrid.gameObject.active) {
			friendsGrid.gameObject.SetActiveRecursively(true);
		}
		
		// Each high-score entry adds a row; the grid's current child count is passed as that row's
		// position.
		foreach (KeyValuePair<string, HighScoreData> pair in HighScore.highScoreDict) {
			FriendTemplate f = NGUITools.AddChild(friendsGrid.gameObject, friendsTemplate).GetComponent<FriendTemplate>();
			f.SetupFriend(friendsCamera, pair.Key, friendsGrid.transform.GetChildCount(), pair.Value.name, pair.Value.score.ToString());
			f.GetPicture();
		}
		
		// With at most one entry, the label switches to an invite prompt and the Facebook button
		// tween starts.
		if (HighScore.highScoreDict.Count <= 1) {
			friendsLabel.gameObject.GetComponent<UILocalize>().key = "facebook_highscore_invite";
			friendsLabel.gameObject.active = true;
			fbButtonTween.enabled = true;
		}
	}
	
	/// <summary>
	/// Adds one row per received gift request, showing the grid first if it is hidden.
	/// </summary>
	void GiftReceived(string id, string userName, string requestID) {
		if (!requestsGrid.gameObject.active) {
			requestsGrid.gameObject.SetActiveRecursively(true);
		}
		
		RequestTemplate r = NGUITools.AddChild(requestsGrid.gameObject, requestsTemplate).GetComponent<RequestTemplate>();
		r.SetupRequest(requestCamera, id, userName, requestID);
		r.GetPicture();
	}
	
	void InviteFriends() {
		if (FacebookPlugin.instance) {
			FacebookPlugin.instance.InviteFriends(Localization.instance.Get("facebook_invite"));
		}
	}
	
	/// <summary>
	/// Swaps the friends view for the requests view and asks Facebook for pending requests, which
	/// arrive through GiftReceived.
	/// </summary>
	void GetRequests() {
		friendsGroup.SetActiveRecursively(false);
		friendsGrid.gameObject.SetActiveRecursively(false);
		
		requestsPanel.SetActiveRecursively(true);
		requestsGrid.gameObject.SetActiveRecursively(true);
		
		if (FacebookPlugin.instance) {
            FacebookPlugin.instance.GetRequests();
		}
	}
	
	/// <summary>
	/// Deactivating the whole hierarchy and then reactivating only this object hides every child
	/// panel, leaving just the level-up panel on.
	/// </summary>
	public void ShowLevelUpRank(string rankTitle, string item1Sprite, string item1Quantity) {
		item1Icon.spriteName = item1Sprite;
		item1Icon.MakePixelPerfect();
		item1Label.text = "+" + item1Quantity.ToString();
		rankLabel.text = rankTitle;
		
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
		levelupRankPanel.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Restores the hierarchy and re-hides the panels that the recursive activation turned on. It
	/// then calls NextButton, which continues from curScreen because showLevelUpRank is already
	/// false.
	/// </summary>
	void DismissLevelUp() {
		gameObject.SetActiveRecursively(true);
		
		requestsPanel.SetActiveRecursively(false);
		friendsGroup.SetActiveRecursively(false);
		levelupRankPanel.SetActiveRecursively(false);
		
		if (GameKeys.GetTutorialMenuEnded() != 1) {
			recommendationBallon.SetActiveRecursively(false);
		}
		
		NextButton();
	}
	
	/// <summary>
	/// Returns from requests to friends. The reactivated connect button is hidden again only when a
	/// session is valid.
	/// </summary>
	void DismissRequests() {
		friendsGroup.SetActiveRecursively(true);
		friendsGrid.gameObject.SetActiveRecursively(true);
		
		requestsPanel.SetActiveRecursively(false);
		requestsGrid.gameObject.SetActiveRecursively(false);
		
		if (FacebookPlugin.instance && FacebookPlugin.instance.IsSessionValid()) {
			connectFacebookButton.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Requests high scores; the result reaches HighScoreReceived while this screen is enabled.
	/// </summary>
	void ConnectFacebook()
	{
		if (FacebookPlugin.instance) {
			FacebookPlugin.instance.GetHighScore();
		}
	}
	
	/// <summary>
	/// Shares the saved total score, formatted into the localized message.
	/// </summary>
	void PostFacebookHighScore()
	{
		if (FacebookPlugin.instance) {
			FacebookPlugin.instance.PostMessage(Constants.URL_Facebook_Link, 
			                                    Localization.instance.Get("facebook_link_name"), 
			                                    string.Format(Localization.instance.Get("facebook_share_highscore_message"), GameKeys.GetTotalScore()));
		}
	}
	
	void PostFacebookLevelUp()
	{
		if (FacebookPlugin.instance) {
			FacebookPlugin.instance.PostMessage(Constants.URL_Facebook_Link, 
			                                    Localization.instance.Get("facebook_link_name"), 
			                                    string.Format(Localization.instance.Get(Localization.instance.Get("facebook_share_rank_message")), Localization.instance.Get("ranking_" + GameKeys.GetRankingLevel().ToString())));
		}
	}
}
