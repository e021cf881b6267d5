/*
 * Connects the game to the PlayHaven SDK and runs one content requester per configured placement.
 * Awake runs first: it claims the static instance and keeps the object across scene loads. It then
 * either removes all PlayHaven parts on an Android API level below 8, or builds the requesters and
 * enables the manager. OnEnable and OnDisable attach and detach handlers on the PlayHavenManager,
 * and a few of those handlers pause or resume the game through Time.timeScale. Other code reaches
 * the component through the static instance and calls Request with a placement name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayHavenPlugin : MonoBehaviour
{
    /// <summary>
    /// Checked only when content is shown; if false, displayed content leaves the game running.
    /// </summary>
    public static bool canPauseGameplay;
    /// <summary>
    /// Set to the newest object on every Awake. OnEnable and OnDisable read ableToUse through this
    /// field rather than from the object itself.
    /// </summary>
    public static PlayHavenPlugin instance = null;

    public GameObject requestPrefab;
    /// <summary>
    /// Placement names, set in the inspector; Awake makes one requester per entry.
    /// </summary>
    public string[] requests;

    private bool ableToUse;
    /// <summary>
    /// Maps each placement name to its requester. It stays empty when ableToUse is false.
    /// </summary>
    private Dictionary<string, PlayHavenContentRequester> requestsDictionary = new Dictionary<string, PlayHavenContentRequester>();

    /// <summary>
    /// Picks the PlayHaven token for the current build target; a Constants.version that matches
    /// none of the four cases returns string.Empty.
    /// </summary>
    public static string GetToken()
    {
        string token = string.Empty;
        switch (Constants.version)
        {
            case Constants.VERSION.iOS:
                token = PluginKeys.PlayHavenToken_iOS;
                break;
            case Constants.VERSION.Google:
                token = PluginKeys.PlayHavenToken_Android;
                break;
            case Constants.VERSION.AndroidAmazon:
                token = PluginKeys.PlayHavenToken_AndroidAmazon;
                break;
            case Constants.VERSION.Carriers:
                token = PluginKeys.PlayHavenToken_Carriers;
                break;
        }
        return token;
    }

    /// <summary>
    /// Same lookup as GetToken, but for the secret, so a token and its secret always come from the
    /// same build target.
    /// </summary>
    public static string GetSecret()
    {
        string secret = string.Empty;
        switch (Constants.version)
        {
            case Constants.VERSION.iOS:
                secret = PluginKeys.PlayHavenSecret_iOS;
                break;
            case Constants.VERSION.Google:
                secret = PluginKeys.PlayHavenSecret_Android;
                break;
            case Constants.VERSION.AndroidAmazon:
                secret = PluginKeys.PlayHavenSecret_AndroidAmazon;
                break;
            case Constants.VERSION.Carriers:
                secret = PluginKeys.PlayHavenSecret_Carriers;
                break;
        }
        return secret;
    }

    private void Awake()
    {
        if (instance != null)
        {
            instance = this;
        }
        // Keeps the plugin and its child requesters alive across scene loads, so placements stay
        // registered.
        DontDestroyOnLoad(gameObject);
        instance = this;

        // On old Android levels the SDK is removed instead of disabled. The true flag also finds
        // inactive requesters, and DestroyImmediate removes them and the manager before the rest
        // of Awake or OnEnable runs.
        if (AndroidFrameworkVersion.GetVersion() < 8)
        {
            Debug.Log("**** API Level " + AndroidFrameworkVersion.GetVersion() + ": not calling PlayHaven ****");
            foreach (PlayHavenContentRequester requester in gameObject.GetComponentsInChildren<PlayHavenContentRequester>(true))
            {
                DestroyImmediate(requester.gameObject);
            }
            DestroyImmediate(GetComponent<PlayHavenManager>());
            ableToUse = false;
        }
        else
        {
            ableToUse = true;
        }

        if (!ableToUse)
        {
            return;
        }

        PlayHavenManager manager = GetComponent<PlayHavenManager>();
        manager.defaultShowsOverlayImmediately = true;
        // If a name appears twice, the indexer replaces the first dictionary entry, and the first
        // requester stays as an unused child object. For placement "menu" the child is named
        // "menu_PlayHavenContentRequester".
        foreach (string placement in requests)
        {
            GameObject requestObject = Instantiate(requestPrefab) as GameObject;
            requestObject.transform.parent = transform;
            requestsDictionary[placement] = requestObject.GetComponent<PlayHavenContentRequester>();
            requestsDictionary[placement].gameObject.name = placement + "_PlayHavenContentRequester";
            requestsDictionary[placement].placement = placement;
        }
        // Enabled only after every requester exists and is parented, so the manager starts with
        // the full set.
        manager.enabled = true;
    }

    private void OnEnable()
    {
        // Unity calls Awake before OnEnable on the same object, so instance and ableToUse are
        // already set here.
        if (!instance.ableToUse)
        {
            return;
        }
        PlayHavenManager manager = GetComponent<PlayHavenManager>();
        manager.OnBadgeUpdate += new PlayHaven.BadgeUpdateHandler(OnBadgeUpdate);
        manager.OnDidDisplayContent += new PlayHaven.DidDisplayContentHandler(OnDidDisplayContent);
        manager.OnDismissContent += new PlayHaven.DismissHandler(OnDismissContent);
        manager.OnDismissCrossPromotionWidget += new PlayHaven.SimpleDismissHandler(OnDismissCrossPromotionWidget);
        manager.OnErrorCancelRequest += new PlayHavenManager.CancelRequestHandler(OnErrorCancelRequest);
        manager.OnErrorContentRequest += new PlayHaven.ErrorHandler(OnErrorContentRequest);
        manager.OnErrorCrossPromotionWidget += new PlayHaven.ErrorHandler(OnErrorCrossPromotionWidget);
        manager.OnErrorMetadataRequest += new PlayHaven.ErrorHandler(OnErrorMetadataRequest);
        manager.OnErrorOpenRequest += new PlayHaven.ErrorHandler(OnErrorOpenRequest);
        manager.OnPurchasePresented += new PlayHaven.PurchasePresentedTriggerHandler(OnPurchasePresented);
        manager.OnRequestCompleted += new PlayHaven.RequestCompletedHandler(OnRequestCompleted);
        manager.OnRewardGiven += new PlayHaven.RewardTriggerHandler(OnRewardGiven);
        manager.OnSuccessCancelRequest += new PlayHavenManager.CancelRequestHandler(OnSuccessCancelRequest);
        manager.OnSuccessOpenRequest += new PlayHaven.SuccessHandler(OnSuccessOpenRequest);
        // The preload success event and the will-display event both go to the same
        // OnWillDisplayContent(int) handler.
        manager.OnSuccessPreloadRequest += new PlayHaven.SuccessHandler(OnWillDisplayContent);
        manager.OnWillDisplayContent += new PlayHaven.WillDisplayContentHandler(OnWillDisplayContent);
    }

    private void OnDisable()
    {
        if (!instance.ableToUse)
        {
            return;
        }
        PlayHavenManager manager = GetComponent<PlayHavenManager>();
        // Each -= builds a new delegate, but delegate equality compares target and method, so this
        // removes the one added in OnEnable.
        manager.OnBadgeUpdate -= new PlayHaven.BadgeUpdateHandler(OnBadgeUpdate);
        manager.OnDidDisplayContent -= new PlayHaven.DidDisplayContentHandler(OnDidDisplayContent);
        manager.OnDismissContent -= new PlayHaven.DismissHandler(OnDismissContent);
        manager.OnDismissCrossPromotionWidget -= new PlayHaven.SimpleDismissHandler(OnDismissCrossPromotionWidget);
        manager.OnErrorCancelRequest -= new PlayHavenManager.CancelRequestHandler(OnErrorCancelRequest);
        manager.OnErrorContentRequest -= new PlayHaven.ErrorHandler(OnErrorContentRequest);
        manager.OnErrorCrossPromotionWidget -= new PlayHaven.ErrorHandler(OnErrorCrossPromotionWidget);
        manager.OnErrorMetadataRequest -= new PlayHaven.ErrorHandler(OnErrorMetadataRequest);
        manager.OnErrorOpenRequest -= new PlayHaven.ErrorHandler(OnErrorOpenRequest);
        manager.OnPurchasePresented -= new PlayHaven.PurchasePresentedTriggerHandler(OnPurchasePresented);
        manager.OnRequestCompleted -= new PlayHaven.RequestCompletedHandler(OnRequestCompleted);
        manager.OnRewardGiven -= new PlayHaven.RewardTriggerHandler(OnRewardGiven);
        manager.OnSuccessCancelRequest -= new PlayHavenManager.CancelRequestHandler(OnSuccessCancelRequest);
        manager.OnSuccessOpenRequest -= new PlayHaven.SuccessHandler(OnSuccessOpenRequest);
        manager.OnSuccessPreloadRequest -= new PlayHaven.SuccessHandler(OnWillDisplayContent);
        manager.OnWillDisplayContent -= new PlayHaven.WillDisplayContentHandler(OnWillDisplayContent);
    }

    private void OnDismissCrossPromotionWidget()
    {
        // Resumes at normal speed even if the game was never paused, which overrides any other
        // timeScale set at that point.
        Time.timeScale = 1f;
    }

    private void OnSuccessOpenRequest(int requestId)
    {
    }

    private void OnWillDisplayContent(int requestId)
    {
    }

    private void OnErrorCancelRequest(int requestID, PlayHaven.Error error)
    {
    }

    private void OnPurchasePresented(int requestId, PlayHaven.Purchase purchase)
    {
    }

    private void OnRequestCompleted(int requestId)
    {
    }

    private void OnErrorOpenRequest(int requestId, PlayHaven.Error error)
    {
    }

    private void OnErrorCrossPromotionWidget(int requestId, PlayHaven.Error error)
    {
    }

    private void OnBadgeUpdate(int requestId, string badge)
    {
    }

    private void OnDidDisplayContent(int requestId)
    {
        // With canPauseGameplay true the game freezes, because timeScale 0 stops time-driven
        // updates. OnDismissContent or OnDismissCrossPromotionWidget later sets it back to 1.
        if (canPauseGameplay)
        {
            Time.timeScale = 0f;
        }
    }

    private void OnErrorMetadataRequest(int requestId, PlayHaven.Error error)
    {
    }

    private void OnDismissContent(int requestId, PlayHaven.DismissType dismissType)
    {
        // Any dismiss type restores timeScale to 1, whether or not OnDidDisplayContent paused the
        // game.
        Time.timeScale = 1f;
    }

    private void OnErrorCancelRequest(int requestId)
    {
    }

    private void OnSuccessCancelRequest(int requestId)
    {
    }

    private void OnRewardGiven(int requestId, PlayHaven.Reward reward)
    {
        Debug.Log("OnRewardGiven");
    }

    private void OnErrorContentRequest(int requestId, PlayHaven.Error error)
    {
        Debug.Log("PH OnErrorContentRequest: " + error.code + " " + error.description);
    }

    /// <summary>
    /// Takes a placement name, not a numeric id. It does nothing when PlayHaven is unusable or the
    /// name was not in requests, so callers get no sign that the call failed.
    /// </summary>
    public void Request(string requestID)
    {
        if (!ableToUse)
        {
            return;
        }
        if (!requestsDictionary.ContainsKey(requestID))
        {
            return;
        }
        requestsDictionary[requestID].Request();
    }

    public void Reward(PlayHaven.Reward reward)
    {
        if (!ableToUse)
        {
            return;
        }
    }
}
