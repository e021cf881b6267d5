// Stand-in for the PlayHaven ad SDK (PlayHavenManager, PlayHavenContentRequester, namespace PlayHaven): a request
// shows blank placeholder content, logged, which is dismissed on the next frame.
using System.Collections;
using UnityEngine;

namespace PlayHaven
{
	public delegate void BadgeUpdateHandler(int requestId, string badge);
	public delegate void DidDisplayContentHandler(int requestId);
	public delegate void DismissHandler(int requestId, DismissType dismissType);
	public delegate void SimpleDismissHandler();
	public delegate void ErrorHandler(int requestId, Error error);
	public delegate void PurchasePresentedTriggerHandler(int requestId, Purchase purchase);
	public delegate void RequestCompletedHandler(int requestId);
	public delegate void RewardTriggerHandler(int requestId, Reward reward);
	public delegate void SuccessHandler(int requestId);
	public delegate void WillDisplayContentHandler(int requestId);

	public enum DismissType { CloseButton }

	public class Error
	{
		public int code;
		public string description;
	}

	public class Reward
	{
	}

	public class Purchase
	{
	}
}

public class PlayHavenManager : MonoBehaviour
{
	public delegate void CancelRequestHandler(int requestId);

	public bool defaultShowsOverlayImmediately;

	// Only the display and dismiss events are ever raised; the rest are there for PlayHavenPlugin to subscribe to.
#pragma warning disable 67

	public event PlayHaven.BadgeUpdateHandler OnBadgeUpdate;
	public event PlayHaven.DidDisplayContentHandler OnDidDisplayContent;
	public event PlayHaven.DismissHandler OnDismissContent;
	public event PlayHaven.SimpleDismissHandler OnDismissCrossPromotionWidget;
	public event CancelRequestHandler OnErrorCancelRequest;
	public event PlayHaven.ErrorHandler OnErrorContentRequest;
	public event PlayHaven.ErrorHandler OnErrorCrossPromotionWidget;
	public event PlayHaven.ErrorHandler OnErrorMetadataRequest;
	public event PlayHaven.ErrorHandler OnErrorOpenRequest;
	public event PlayHaven.PurchasePresentedTriggerHandler OnPurchasePresented;
	public event PlayHaven.RequestCompletedHandler OnRequestCompleted;
	public event PlayHaven.RewardTriggerHandler OnRewardGiven;
	public event CancelRequestHandler OnSuccessCancelRequest;
	public event PlayHaven.SuccessHandler OnSuccessOpenRequest;
	public event PlayHaven.SuccessHandler OnSuccessPreloadRequest;
	public event PlayHaven.WillDisplayContentHandler OnWillDisplayContent;
#pragma warning restore 67

	static int lastRequestId;

	internal void Show(string placement)
	{
		if (!enabled || !gameObject.active) {
			Debug.Log("Ad placement '" + placement + "' not shown: ad manager disabled");
			return;
		}
		int id = ++lastRequestId;
		// Nothing is fetched here, while the real SDK requests the placement's content from the
		// PlayHaven service over the network before anything displays.
		Debug.Log("Ad placement '" + placement + "' shown (blank content, request " + id + ")");
		if (OnWillDisplayContent != null)
			OnWillDisplayContent(id);
		if (OnDidDisplayContent != null)
			OnDidDisplayContent(id);
		StartCoroutine(Dismiss(id));
	}

	IEnumerator Dismiss(int id)
	{
		yield return null;
		Debug.Log("Ad request " + id + " dismissed");
		if (enabled && OnDismissContent != null)
			OnDismissContent(id, PlayHaven.DismissType.CloseButton);
	}
}

public class PlayHavenContentRequester : MonoBehaviour
{
	public string placement;

	// Shown through the PlayHavenManager on this object or the nearest parent.
	public void Request()
	{
		for (Transform t = transform; t != null; t = t.parent) {
			PlayHavenManager manager = t.GetComponent<PlayHavenManager>();
			if (manager != null) {
				manager.Show(placement);
				return;
			}
		}
		Debug.Log("Ad placement '" + placement + "' not shown: no ad manager");
	}
}
