using UnityEngine;

/// <summary>
/// In-level offer to use an item (the armour at the start, the revive on death). Accepting with
/// none owned buys one with cash first; the callers consume the item and set the time scale.
/// </summary>
public class PopupInGameItemOffer : MonoBehaviour
{
	public delegate void OfferCallback();

	public UILabel questionLabel;
	public UILabel buttonLabel;
	public UISprite itemIcon;
	public UILabel amountLabel;
	public UILabel priceLabel;

	private string itemID;
	private int price;
	private OfferCallback onAccept;
	private OfferCallback onDecline;

	/// <summary>
	/// With onlyWhenOwned and none owned nothing is shown and onDecline runs at once.
	/// </summary>
	public void ShowOffer(string question, string buttonText, string itemID, int price, string iconName, OfferCallback onAccept, OfferCallback onDecline, bool onlyWhenOwned)
	{
		this.itemID = itemID;
		this.price = price;
		this.onAccept = onAccept;
		this.onDecline = onDecline;

		if (onlyWhenOwned && GameKeys.GetItemAmount(itemID) <= 0)
		{
			onDecline();
			return;
		}

		gameObject.SetActiveRecursively(true);
		questionLabel.text = question;
		buttonLabel.text = buttonText;
		itemIcon.spriteName = iconName;
		itemIcon.MakePixelPerfect();
		amountLabel.text = GameKeys.GetItemAmount(itemID).ToString();
		priceLabel.text = price.ToString();
	}

	private void Accept()
	{
		if (GameKeys.GetItemAmount(itemID) <= 0)
		{
			if (GameKeys.GetCash() < price)
			{
				if (PopupGetCash.instance)
				{
					PopupGetCash.instance.Show();
				}
				return;
			}
			GameKeys.SetCash(-price, false);
			GameKeys.SetItemAmount(itemID, 1, false);
		}
		gameObject.SetActiveRecursively(false);
		onAccept();
	}

	private void Decline()
	{
		gameObject.SetActiveRecursively(false);
		onDecline();
	}
}
