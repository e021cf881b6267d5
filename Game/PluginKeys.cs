/*
 * Holds the app identifiers and credentials for each service and store build as static strings.
 * Lookups such as PlayHavenPlugin.GetToken and GetSecret choose among them by build target.
 */
using UnityEngine;

/// <summary>
/// Has only static fields, so no instance is ever needed.
/// </summary>
public class PluginKeys
{
    /// <summary>
    /// This is the Android public key, kept apart from the per-service groups below.
    /// </summary>
    public static string AndroidPublicKey = "YOUR_ANDROID_PUBLIC_KEY";

    /// <summary>
    /// The Facebook app ID and its secret are shared by every build target.
    /// </summary>
    public static string FacebookID = "YOUR_FACEBOOK_APP_ID";
    public static string FacebookSecret = "YOUR_FACEBOOK_APP_SECRET";

    // ==================================================================
    // KEYS



    // PlayHaven
    public static string PlayHavenToken_iOS     = "YOUR_PLAYHAVEN_TOKEN_IOS";
    /// <summary>
    /// Each PlayHaven token has a matching secret with the same suffix. GetToken and GetSecret
    /// choose both by the same Constants.version, so a change to one half of a pair needs the
    /// matching change to the other.
    /// </summary>
    public static string PlayHavenSecret_iOS    = "YOUR_PLAYHAVEN_SECRET_IOS";
    public static string PlayHavenToken_Android = "YOUR_PLAYHAVEN_TOKEN_ANDROID";
    public static string PlayHavenSecret_Android= "YOUR_PLAYHAVEN_SECRET_ANDROID";
    public static string PlayHavenToken_AndroidAmazon = "YOUR_PLAYHAVEN_TOKEN_ANDROID_AMAZON";
    public static string PlayHavenSecret_AndroidAmazon = "YOUR_PLAYHAVEN_SECRET_ANDROID_AMAZON";
    /// <summary>
    /// The Carriers pair starts as string.Empty rather than a named value.
    /// </summary>
    public static string PlayHavenToken_Carriers = string.Empty;
    public static string PlayHavenSecret_Carriers = string.Empty;
    public static string PlayHavenToken_Samsung = "YOUR_PLAYHAVEN_TOKEN_SAMSUNG";
    public static string PlayHavenSecret_Samsung = "YOUR_PLAYHAVEN_SECRET_SAMSUNG";

    // Chartboost
    public static string ChartBoostID_iOS_Default = "YOUR_CHARTBOOST_ID_IOS";
    /// <summary>
    /// Chartboost uses an ID and signature pair for each store; the Default suffix marks the
    /// standard app set.
    /// </summary>
    public static string ChartBoostSignature_iOS_Default = "YOUR_CHARTBOOST_SIGNATURE_IOS";
    public static string ChartBoostID_Android_Default = "YOUR_CHARTBOOST_ID_ANDROID";
    public static string ChartBoostSignature_Android_Default = "YOUR_CHARTBOOST_SIGNATURE_ANDROID";
    public static string ChartBoostID_AndroidAmazon_Default = "YOUR_CHARTBOOST_ID_ANDROID_AMAZON";
    public static string ChartBoostSignature_AndroidAmazon_Default = "YOUR_CHARTBOOST_SIGNATURE_ANDROID_AMAZON";
    public static string ChartBoostID_Carriers_Default = "YOUR_CHARTBOOST_ID_CARRIERS";
    public static string ChartBoostSignature_Carriers_Default = "YOUR_CHARTBOOST_SIGNATURE_CARRIERS";
    public static string ChartBoostID_Samsung_Default = "YOUR_CHARTBOOST_ID_SAMSUNG";
    public static string ChartBoostSignature_Samsung_Default = "YOUR_CHARTBOOST_SIGNATURE_SAMSUNG";

    /// <summary>
    /// This Premium pair exists only for Carriers and sits beside the Carriers Default pair.
    /// </summary>
    public static string ChartBoostID_Carriers_Premium = "YOUR_CHARTBOOST_ID_CARRIERS";
    public static string ChartBoostSignature_Carriers_Premium = "YOUR_CHARTBOOST_SIGNATURE_CARRIERS";

    // Flurry
    public static string FlurryID_iOS_Default = "YOUR_FLURRY_ID_IOS";
    /// <summary>
    /// Flurry needs only one ID per store, with no secret.
    /// </summary>
    public static string FlurryID_Android_Default = "YOUR_FLURRY_ID_ANDROID";
    public static string FlurryID_AndroidAmazon_Default = "YOUR_FLURRY_ID_ANDROID_AMAZON";
    public static string FlurryID_Carriers_Default = "YOUR_FLURRY_ID_CARRIERS";
    public static string FlurryID_Samsung_Default = "YOUR_FLURRY_ID_SAMSUNG";

    public static string FlurryID_Carriers_Premium = "YOUR_FLURRY_ID_CARRIERS_PREMIUM";

    // Kaboom
    public static string KaboomIAB_ID = "YOUR_KABOOM_IAB_ID";
    /// <summary>
    /// The Kaboom billing ID is paired with its secret key.
    /// </summary>
    public static string KaboomIAB_SecretKey = "YOUR_KABOOM_IAB_SECRET_KEY";

    // Samsung
    public static string SamsungIAP_ID = "YOUR_SAMSUNG_IAP_ID";
}
