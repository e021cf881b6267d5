/*
 * Shows a paused dialogue scene with a captain portrait, one of two enemy portraits and a speech
 * balloon for each. Each Show* method sets whether the scene is an intro, picks a localized line
 * for one side plus an enemy sprite name, and passes them to ShowStory. ShowStory activates the
 * object, freezes game time, lays out the portraits and balloons, and blocks dismissal for 1.5
 * real seconds. Dismiss restores time, hides the scene, and either starts the game or reports the
 * level as succeeded, depending on the intro flag.
 */
using UnityEngine;
using System.Collections;

public class StoryManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this object.
	/// </summary>
	public static StoryManager instance;
	public UISprite captain;
	public UISprite enemy;
	public UISprite enemy2;
	public UISlicedSprite captainBalloon;
	public UISlicedSprite enemyBalloon;
	public UILabel captainSpeechLabel;
	public UILabel enemySpeechLabel;
	public Collider dismissCollider;

	/// <summary>
	/// When true, ShowStory draws the sprite on enemy2 instead of enemy. Only the Colombia methods
	/// set it, and nothing here clears it, so later stories from this object keep using enemy2.
	/// </summary>
	private bool useAlternativeEnemy;
	/// <summary>
	/// Added to the label's scaled height to get the balloon height.
	/// </summary>
	private float yOffset = 80f;
	/// <summary>
	/// Read by Dismiss to choose between starting the game and ending the level.
	/// </summary>
	private bool intro = true;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if(instance == this) {
			instance = null;
		}
	}

	public void ShowRioDayIntro () {
		intro = true;
		Localization localization = Localization.instance;

		ShowStory(true, localization.Get("world1_blah_start"), true, string.Empty, "boss1_attack");
	}

	public void ShowRioDayOutro () {
		intro = false;
		Localization localization = Localization.instance;

		ShowStory(false, string.Empty, true, localization.Get("world1_blah_end"), "boss1_attack");
	}

	public void ShowRioNightIntro () {
		intro = true;
		Localization localization = Localization.instance;

		ShowStory(false, string.Empty, true, localization.Get("world2_blah_start"), "boss1_attack");
	}

	public void ShowRioNightOutro () {
		intro = false;
		Localization localization = Localization.instance;

		ShowStory(true, localization.Get("world2_blah_end"), false, string.Empty, "boss1_attack");
	}

	public void ShowMexicoDayIntro () {
		intro = true;
		Localization localization = Localization.instance;

		ShowStory(true, localization.Get("world3_blah_start"), true, string.Empty, "boss2_attack");
	}

	public void ShowMexicoDayOutro () {
		intro = false;
		Localization localization = Localization.instance;

		ShowStory(false, string.Empty, true, localization.Get("world3_blah_end"), "boss2_attack");
	}

	public void ShowMexicoNightIntro () {
		intro = true;
		Localization localization = Localization.instance;

		ShowStory(true, localization.Get("world4_blah_start"), true, string.Empty, "boss2_attack");
	}

	public void ShowMexicoNightOutro () {
		intro = false;
		Localization localization = Localization.instance;

		ShowStory(true, localization.Get("world4_blah_end"), false, string.Empty, "boss2_attack");
	}

	public void ShowColombiaNightIntro () {
		useAlternativeEnemy = true;
		intro = true;
		Localization localization = Localization.instance;

		ShowStory(true, localization.Get("world5_blah_start"), true, string.Empty, "boss3_attack");
	}

	public void ShowColombiaNightOutro () {
		intro = false;
		Localization localization = Localization.instance;

		ShowStory(false, string.Empty, true, localization.Get("world5_blah_end"), "boss3_attack");
	}

	public void ShowColombiaDayIntro () {
		useAlternativeEnemy = true;
		intro = true;
		Localization localization = Localization.instance;

		ShowStory(false, string.Empty,  true,localization.Get("world6_blah_start"), "boss3_attack");
	}

	public void ShowColombiaDayOutro () {
		useAlternativeEnemy = true;
		intro = false;
		Localization localization = Localization.instance;

		ShowStory(true, localization.Get("world6_blah_end"), false, string.Empty, "boss3_attack");
	}

	public void ShowStory (bool showCaptain, string captainSpeech, bool showEnemy, string enemySpeech, string enemySprite) {
		// The object must be active before StartCoroutine below, because Unity cannot start a
		// coroutine on an inactive object.
		gameObject.SetActiveRecursively(true);
		// Game time stops while the story is shown, so the dismiss delay has to be timed in real
		// time.
		Time.timeScale = 0;

		if(showCaptain) {
			captain.enabled = true;
		} else {
			captain.enabled = false;
		}

		if(!string.IsNullOrEmpty(captainSpeech)) {
			captainSpeechLabel.enabled = true;
			captainSpeechLabel.text = captainSpeech;
			captainBalloon.enabled = true;
			Vector3 scale = captainBalloon.cachedTransform.localScale;
			// For example, a label scale of 24 with relativeSize.y of 3 gives 72 + 80 = 152, which
			// is raised to 200; with relativeSize.y of 6 it gives 144 + 80 = 224.
			scale.y = captainSpeechLabel.cachedTransform.localScale.y * captainSpeechLabel.relativeSize.y + yOffset;
			if(scale.y < 200f) {
				scale.y = 200f;
			}
			captainBalloon.cachedTransform.localScale = scale;
		} else {
			captainSpeechLabel.enabled = false;
			captainBalloon.enabled = false;
		}

		if(showEnemy) {
			// Only one enemy portrait shows at a time; the other is switched off so a leftover
			// sprite from an earlier story does not remain.
			if(!useAlternativeEnemy) {
				enemy2.enabled = false;
				enemy.enabled = true;
				enemy.spriteName = enemySprite;
				enemy.MakePixelPerfect();
			} else {
				enemy.enabled = false;
				enemy2.enabled = true;
				enemy2.spriteName = enemySprite;
				enemy2.MakePixelPerfect();
			}
		} else {
			enemy.enabled = false;
			enemy2.enabled = false;
		}

		if(!string.IsNullOrEmpty(enemySpeech)) {
			enemySpeechLabel.enabled = true;
			enemySpeechLabel.text = enemySpeech;
			enemyBalloon.enabled = true;
			Vector3 scale = enemyBalloon.cachedTransform.localScale;
			scale.y = enemySpeechLabel.cachedTransform.localScale.y * enemySpeechLabel.relativeSize.y + yOffset;
			if(scale.y < 200f) {
				scale.y = 200f;
			}
			enemyBalloon.cachedTransform.localScale = scale;
		} else {
			enemySpeechLabel.enabled = false;
			enemyBalloon.enabled = false;
		}

		// The collider stays off until the coroutine turns it back on, so a tap that opened the
		// story cannot close it at once.
		dismissCollider.enabled = false;
		StartCoroutine("EnableDismissCollider");
	}

	public void Dismiss () {
		// Time resumes before GameManager is called, so whatever it starts runs at normal speed.
		Time.timeScale = 1f;
		enemy.enabled = false;
		enemyBalloon.enabled = false;
		enemySpeechLabel.enabled = false;
		captain.enabled = false;
		captainBalloon.enabled = false;
		captainSpeechLabel.enabled = false;
		if(intro) {
			GameManager.instance.StartGame();
		} else { // Show Level Ended
			GameManager.instance.OnLevelSucceded();
		}
		// Deactivating also stops a dismiss-delay coroutine that is still running.
		gameObject.SetActiveRecursively(false);
	}

	private IEnumerator EnableDismissCollider () {
		float initialTime = Time.realtimeSinceStartup;

		// Uses realtimeSinceStartup because Time.timeScale is 0 here; each yield waits one frame.
		while(Time.realtimeSinceStartup - initialTime < 1.5f) {
			yield return 0;
		}

		dismissCollider.enabled = true;
	}

}
