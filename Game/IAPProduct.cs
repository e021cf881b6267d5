/// <summary>
/// A product as a store describes it; price is the store's text, e.g. "$0.99".
/// </summary>
public class IAPProduct
{
	public string name;
	public string productID;
	public string price;
}
