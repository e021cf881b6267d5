/*
 * Runs a scripted tutorial over the main menu: it walks the player through choosing a level,
 * upgrading the first weapon and buying armor and a grenade, with a captain speech balloon and a
 * pointing arrow. Menu events drive the steps. A panel change sets the step in curPass, and
 * NextStep acts on that value after the balloon is dismissed. While a balloon is shown, every
 * other UICamera is turned off so input goes only to this menu's camera, and the cameras are
 * restored when it closes. Two saved flags in GameKeys decide whether the menu tutorial, only the
 * closing message, or nothing runs.
 */
using UnityEngine;

public class TutorialMainMenuManager : MonoBehaviour {
    public static TutorialMainMenuManager instance;

    public GameObject captainObject;

    public UILabel tutorialText;
    public UISlicedSprite backgroundBalloon;

    public UISprite handSprite;
    public TweenPosition handTweenPosition;

    public Transform arrow;
    public GameObject buttonNextPanel;
    public GameObject buttonPreviousPanel;
    public GameObject upgradeWeaponButton;

    public Collider continueCollider;
    public UILabel tapToContinueLabel;
    public TweenScale tapTween;

    private GameObject upgradeCard;
    private string upgradeWeaponEvent;

    /// <summary>
    /// Extra height added to the balloon beyond the text's measured height, in the same units as
    /// its local scale.
    /// </summary>
    private int yOffset = 150;

    UIPanel selfPanel;
    /// <summary>
    /// Current tutorial step: 1 is world selection, 2 to 4 are weapon selection and the upgrade, 5
    /// is armor and 6 is the grenade.
    /// </summary>
    int curPass;

    UICamera myCamera;
    UICamera[]    sceneCameras;
    /// <summary>
    /// Index-aligned with sceneCameras: each entry holds that camera's enabled flag from the last
    /// SaveCameraStates call.
    /// </summary>
    bool[] cameraStates;

    WeaponCardTemplate weaponCard;
    ItemCardTemplate   armorItem;
    ItemCardTemplate   grenadeItem;

    void Awake() {
        instance = this;
        selfPanel = gameObject.GetComponent<UIPanel>();
    }

    void Start() {
        myCamera = transform.root.GetComponentInChildren<UICamera>();
        // If the menu tutorial is unfinished it starts. If only the overall tutorial flag is
        // unset, the time scale is reset and the closing balloon appears after 0.1 seconds.
        if ( GameKeys.GetTutorialMenuEnded() != 1 ) {
            StartTutorial();
        } else if ( GameKeys.GetTutorialEnded() != 1 ) {
            Time.timeScale = 1;
            Invoke( "FinishTutorial", 0.1f );
        }
    }

    void FinishTutorial() {
        ShowBallon( "tutorial_menu7" );
        GameKeys.SetTutorialEnded();
    }

    /// <summary>
    /// Hooks panel and level-selection events, then locks the menu down. Only the first weapon card
    /// and the first two store items stay usable, and the tabs and the previous-panel button stop
    /// taking clicks. The store grid needs at least four children and the weapon list at least one.
    /// </summary>
    public void StartTutorial() {
        MainMenuEventReceiver.instance.onChangePanel   += PanelInstructionsTutorial;
        MainMenuEventReceiver.instance.onSelectLevelEvent += TutorialNextPanel;

        MainMenuEventReceiver.instance.SetPanel( MainMenuEventReceiver.PanelState.WorldSelection );

        weaponCard = MainMenuEventReceiver.instance.weaponScrollList.transform.GetChild( 0 ).GetComponent<WeaponCardTemplate>();
        armorItem  = MainMenuEventReceiver.instance.storeManager.itemStoreGrid.transform.GetChild( 0 ).GetComponent<ItemCardTemplate>();
        grenadeItem  = MainMenuEventReceiver.instance.storeManager.itemStoreGrid.transform.GetChild( 1 ).GetComponent<ItemCardTemplate>();
        MainMenuEventReceiver.instance.storeManager.itemStoreGrid.transform.GetChild( 2 ).GetComponent<ItemCardTemplate>().disablePurchases = true;
        MainMenuEventReceiver.instance.storeManager.itemStoreGrid.transform.GetChild( 3 ).GetComponent<ItemCardTemplate>().disablePurchases = true;
        // These handlers disable the card after its first upgrade and the armor after its first
        // purchase, so each can only happen once during the tutorial.
        weaponCard.onUpgradeConfirmed +=  DisableWeaponUpgrades;

        armorItem.onBuyEvent  +=  DisableArmorPurchase;

        // Starts at 1 so that only the first weapon card keeps upgrades enabled.
        for ( int i = 1; i < MainMenuEventReceiver.instance.weaponScrollList.transform.childCount; ++i ) {
            MainMenuEventReceiver.instance.weaponScrollList.transform.GetChild( i ).GetComponent<WeaponCardTemplate>().disableUpgrades = true;
        }

        for ( int i = 0; i < MainMenuEventReceiver.instance.selectionTabManager.tabButtons.Length; ++i ) {
            MainMenuEventReceiver.instance.selectionTabManager.tabButtons[i].collider.enabled = false;
        }

        buttonPreviousPanel.collider.enabled = false;
    }

    void DisableWeaponUpgrades() {
        weaponCard.disableUpgrades = true;
    }

    void DisableArmorPurchase() {
        armorItem.disablePurchases = true;
    }

    /// <summary>
    /// Shows a localized, upper-cased message. The tap-to-continue collider stays off for 1.5
    /// seconds so a tap can't dismiss the balloon at once.
    /// </summary>
    void ShowBallon( string key ) {
        tapTween.enabled              = false;
        tapToContinueLabel.enabled    = false;
        continueCollider.enabled      = false;
        Invoke( "EnableCollider", 1.5f );
        // Saving must come before disabling, or the restore would bring back the disabled states.
        SaveCameraStates();
        DisableOtherCameras();
        captainObject.SetActiveRecursively( true );
        selfPanel.enabled    = true;
        tutorialText.text    = Localization.instance.Get( key ).ToUpper();
        Vector3 newScale = backgroundBalloon.transform.localScale;
        // Fits the balloon to the text. For example, a label y scale of 24 with a relative height
        // of 3 lines gives 24 × 3 + 150 = 222.
        newScale.y           =  tutorialText.transform.localScale.y * tutorialText.relativeSize.y + yOffset;
        backgroundBalloon.cachedTransform.localScale = newScale;

    }

    void EnableCollider() {
        tapToContinueLabel.enabled    = true;
        tapTween.enabled              = true;
        continueCollider.enabled      = true;
    }

    void PositionArrow( Vector3 position, bool reverse ) {
        if ( !arrow.gameObject.active ) {
            arrow.gameObject.SetActiveRecursively( true );
        }

        if ( reverse ) {
            // Flipping both axes turns the arrow 180 degrees. TutorialNextPanel uses this to point
            // at the next-panel button.
            arrow.localScale = new Vector3( -1, -1, 1 );
        } else {
            arrow.localScale = Vector3.one;
        }

        arrow.position = position;
    }

    /// <summary>
    /// Advances according to curPass. Steps 2 and 3 show their own balloon, and the others only
    /// move the arrow.
    /// </summary>
    void NextStep() {
        DismissBalloon();
        if ( curPass == 1 ) {
            Transform child = MainMenuEventReceiver.instance.worldUI.levelButtons[0].transform;
            PositionArrow( child.position + child.collider.bounds.extents, false );
        }

        if ( curPass == 2 ) {
            ShowBallon( "tutorial_menu3" );
            tutorialText.text = tutorialText.text.Replace( "#CASH#", GameConstants.InitialCash.ToString() );
            GameKeys.SetCash( GameConstants.InitialCash, true );
            MainMenuEventReceiver.instance.storeManager.UpdateCashLabel();
            curPass = 3;
            return;
        }

        // Step 3 moves to 4 and shows the upgrade balloon. The else-if keeps the arrow from
        // jumping to the upgrade button in the same call, so that happens on the next NextStep.
        if ( curPass == 3 ) {
            curPass = 4;
            TutorialUpgradeWeapon();
        } else if ( curPass == 4 ) {
            PositionArrow( upgradeWeaponButton.transform.position, false );
        }

        if ( curPass == 5 ) {
            PositionArrow( armorItem.itemPrice.cachedTransform.position, false );
        }

    }

    /// <summary>
    /// The next-panel button is locked on every panel change and unlocked only when a step calls
    /// TutorialNextPanel.
    /// </summary>
    void PanelInstructionsTutorial( MainMenuEventReceiver.PanelState panel ) {
        EnableNextPanelButton( false );
        switch ( panel ) {
            case MainMenuEventReceiver.PanelState.WorldSelection:
            ShowBallon( "tutorial_menu1" );
            DismissArrow();
            curPass = 1;
            break;
            case MainMenuEventReceiver.PanelState.WeaponSelection:
            ShowBallon( "tutorial_menu2" );
            DismissArrow();
            curPass = 2;
            break;
            case MainMenuEventReceiver.PanelState.ItemSelection:
            DismissArrow();
            ShowBallon( "tutorial_menu5" );
            // Buying armor leads on to the grenade step, and buying the grenade finishes the menu
            // tutorial.
            armorItem.onBuyEvent += TutorialBuyGrenade;
            grenadeItem.onBuyEvent += TutorialKickButts;
            curPass = 5;
            break;
        }
    }

    void DismissBalloon() {
        // Cancels any pending EnableCollider so tap-to-continue does not come back on after the
        // balloon has closed.
        CancelInvoke( "EnableCollider" );
        tapTween.enabled              = false;
        tapToContinueLabel.enabled    = false;
        continueCollider.enabled      = false;

        // Relies on an earlier ShowBallon, which fills sceneCameras. This menu's own camera is
        // never changed.
        LoadCameraStates();

        captainObject.SetActiveRecursively( false );
    }

    /// <summary>
    /// Shows the upgrade instructions and follows the card targeted by the upgrade button. The
    /// arrow then moves to the price when the upgrade opens, back to the button once confirmed, and
    /// to the next-panel button when finished.
    /// </summary>
    void TutorialUpgradeWeapon() {
        ShowBallon( "tutorial_menu4" );
        MainMenuEventReceiver.instance.onPurchaseAmmo -= TutorialUpgradeWeapon;
        UIButtonMessage button = upgradeWeaponButton.GetComponent<UIButtonMessage>();
        upgradeCard     = button.target;
        WeaponCardTemplate card = upgradeCard.GetComponent<WeaponCardTemplate>();
        card.onUpgradeOpen      += OnUpgradeOpen;
        card.onUpgradeConfirmed += OnUpgradeConfirmed;
        card.onUpgradeFinished  += OnUpgradeFinished;

        DismissArrow();
    }

    void OnUpgradeOpen() {
        PositionArrow( upgradeCard.GetComponent<WeaponCardTemplate>().labelUpgradePrice[0].cachedTransform.position, false );
    }

    void OnUpgradeConfirmed() {
        PositionArrow( upgradeWeaponButton.transform.position, false );
    }

    void OnUpgradeFinished() {
        TutorialNextPanel();
    }

    /// <summary>
    /// Shows the grenade balloon and moves the arrow to the grenade's price without waiting for
    /// NextStep.
    /// </summary>
    void TutorialBuyGrenade() {
        curPass = 6;
        ShowBallon( "tutorial_menu5b" );
        PositionArrow( grenadeItem.itemPrice.cachedTransform.position, false );
    }

    void TutorialKickButts() {
        ShowBallon( "tutorial_menu6" );
        TutorialNextPanel();
        // Stores the menu tutorial as done, so on the next Start only FinishTutorial runs.
        GameKeys.SetTutorialMenuEnded();
    }

    void TutorialNextPanel() {
        EnableNextPanelButton( true );
        PositionArrow( buttonNextPanel.transform.position, true );
    }

    void DismissArrow() {
        arrow.gameObject.SetActiveRecursively( false );
    }

    void SaveCameraStates() {
        // Collects the UICameras found in the scene at this moment, so a camera added later is
        // missed until the next balloon.
        sceneCameras = FindSceneObjectsOfType( typeof( UICamera ) ) as UICamera[];
        cameraStates = new bool[sceneCameras.Length];
        for ( int i = 0; i < sceneCameras.Length; ++i ) {
            cameraStates[i] = sceneCameras[i].enabled;
        }
    }

    /// <summary>
    /// Turns off every UICamera except this menu's camera, so only the tutorial UI receives input.
    /// </summary>
    void DisableOtherCameras() {
        for ( int i = 0; i < sceneCameras.Length; ++i ) {
            if ( sceneCameras[i] != myCamera ) {
                sceneCameras[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Puts each other camera back to its saved enabled state.
    /// </summary>
    void LoadCameraStates() {
        for ( int i = 0; i < sceneCameras.Length; ++i ) {
            if ( sceneCameras[i] != myCamera ) {
                sceneCameras[i].enabled = cameraStates[i];
            }
        }
    }

    void EnableNextPanelButton( bool enable ) {
        buttonNextPanel.collider.enabled = enable;
    }

}
