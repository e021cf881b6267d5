/*
 * Shows one incoming gift request. SetupRequest stores the IDs and the first word of the sender's
 * name, GetPicture fetches the sender's picture through FacebookPlugin.instance, and GetGift
 * claims the gift.
 */
using UnityEngine;

public class RequestTemplate : MonoBehaviour {
	
	private string userID;
	private string requestID;
	
	public UILabel nameLabel;
	public UITexture picture;
	public UISprite checkSprite;
	
	private bool received;
	
	public void SetupRequest(UIDraggableCamera myCamera, string userID, string userName, string requestID) {
		this.GetComponent<UIDragCamera>().draggableCamera = myCamera;
		this.userID = userID;
		nameLabel.text = userName.Contains(" ") ? userName.Split(" "[0])[0] : userName;
		this.requestID = requestID;
	}
	
	void GetGift() {
		// The received flag makes the claim happen only once: it deletes the request and adds one
		// grenade_2.
		if(received) { return; }
		checkSprite.enabled = true;
		received = true;
		FacebookPlugin.instance.DeleteRequest(requestID);
		GameKeys.SetItemAmount("grenade_2", 1, false);
	}
	
	public void GetPicture() {
		FacebookPlugin.instance.OnPictureReceived += SetPicture;
		
		FacebookPlugin.instance.StartCoroutine(FacebookPlugin.instance.GetPicture(userID));
		
	}
	
	private void SetPicture(string id) {
		// Only the picture for this row's user is applied, and then the handler unsubscribes.
		if(userID != id) { return; }
		
		FacebookPlugin.instance.OnPictureReceived -= SetPicture;
		picture.mainTexture = HighScore.highScoreDict[userID].picture;
		
	}
}
