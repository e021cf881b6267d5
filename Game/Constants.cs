public class Constants
{
	public enum VERSION
	{
		iOS,
		Google,
		AndroidAmazon,
		Carriers,
		Samsung
	}

	public enum BUSINESS_MODEL
	{
		FREEMIUM,
		PREMIUM,
		DEMO,
		GACHA_FREEMIUM
	}

	// The build's store and business model; a test may switch them.
	public static VERSION version = VERSION.Google;
	public static BUSINESS_MODEL businessModel = BUSINESS_MODEL.FREEMIUM;

	// When true IAP.BuyProduct grants every purchase without paying, so it stays a false const.
	public const bool debugMode = false;

	//
	// IAP product ids:
	//
	public static readonly string[] IAP_PACKAGES = { "cash_pack_1", "cash_pack_2", "cash_pack_3" };
	// Cash granted by each entry of IAP_PACKAGES.
	public static readonly int[] IAP_GOLD_AMOUNT = { 1000, 2500, 6000 };
	public static readonly string IAP_BATTLEFIELD_PACK = "battlefield_pack";
	public static readonly string IAP_STARTER_PACK = "starter_pack";
	public static readonly string IAP_UNLOCK_ALL_CITIES = "unlock_all_cities";
	public static readonly string IAP_UNLOCK_ALL_WEAPONS = "unlock_all_weapons";
	public static readonly string IAP_CITY_RIO2 = "city_rio2";
	public static readonly string IAP_CITY_MEXICO = "city_mexico";
	public static readonly string IAP_CITY_MEXICO2 = "city_mexico2";
	public static readonly string IAP_CITY_COLOMBIA = "city_colombia";
	public static readonly string IAP_CITY_COLOMBIA2 = "city_colombia2";

	public static readonly string URL_Facebook_Link = "http://example.com/game";
}
