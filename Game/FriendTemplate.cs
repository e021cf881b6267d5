/*
 * Fills one friend row on a leaderboard. SetupFriend stores the user ID and writes the labels, and
 * GetPicture then asks FacebookPlugin.instance for that user's picture. SetPicture copies it from
 * HighScore.highScoreDict once the plugin reports the matching ID, so SetupFriend must run before
 * GetPicture.
 */
using UnityEngine;

public class FriendTemplate : MonoBehaviour {
	
	private string userID;
	public UILabel nameLabel;
	public UILabel rankLabel;
	public UILabel scoreLabel;
	public UITexture picture;
	public UISprite[] removeFromSelf;
	
	public void SetupFriend(UIDraggableCamera myCamera, string _userID, int _rank, string _name, string _score) {
		this.GetComponent<UIDragCamera>().draggableCamera = myCamera;
		userID = _userID;
        // Keeps only the text before the first space, e.g. "Ann Lee" becomes "Ann".
        nameLabel.text = _name.Contains(" ") ? _name.Split(" "[0])[0] : _name;
		rankLabel.text = _rank.ToString();
		scoreLabel.text = _score;
		
		if(FacebookPlugin.instance.userID == userID) {
			foreach(UISprite sprite in removeFromSelf) {
				sprite.enabled = false;
			}
		}
	}
	
	public void GetPicture() {
		// Removing the handler before adding it stops repeated calls from subscribing twice.
		FacebookPlugin.instance.OnPictureReceived -= SetPicture;
		FacebookPlugin.instance.OnPictureReceived += SetPicture;
		
		FacebookPlugin.instance.StartCoroutine(FacebookPlugin.instance.GetPicture(userID));
		
	}
	
	private void SetPicture(string id) {
		if(userID != id) { return; }
		
		FacebookPlugin.instance.OnPictureReceived -= SetPicture;
		picture.mainTexture = HighScore.highScoreDict[userID].picture;
		
	}
	
	private void SendGift() {
		if(userID == FacebookPlugin.instance.userID) { return; }
		
		FacebookPlugin.instance.SendRequest("gift", "grenade", "1", userID, true);

	}
	
	void OnDestroy() {
		if(FacebookPlugin.instance) {
			FacebookPlugin.instance.OnPictureReceived -= SetPicture;
		}
	}
}
