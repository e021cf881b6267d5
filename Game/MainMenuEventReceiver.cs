using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main menu: its three panels (world, weapon, item) in play order, the world and weapon cards,
/// and the selections made on them.
/// </summary>
public class MainMenuEventReceiver : MonoBehaviour
{
	public enum PanelState
	{
		WorldSelection,
		WeaponSelection,
		ItemSelection
	}

	public delegate void ChangePanelEvent(PanelState panel);
	public delegate void MenuEvent();
	public event ChangePanelEvent onChangePanel;
	public event MenuEvent onSelectLevelEvent;
	public event MenuEvent onPurchaseAmmo;

	public static MainMenuEventReceiver instance;

	public GameObject worldPanel;
	public GameObject weaponPanel;
	public GameObject itemPanel;

	public StoreManager storeManager;
	public WorldInformationUI worldUI;
	public TabManager selectionTabManager;

	public UIGrid mapScrollList;
	public WorldCardTemplate worldCardTemplate;
	// Holds only weapon cards: the tutorial reads every child as one.
	public UIGrid weaponScrollList;
	public WeaponCardTemplate weaponCardTemplate;

	public UILabel starsLabel;

	private PanelState currentPanel;
	private GameObject[] panels;
	// Per panel, the objects inside it that were inactive when it was hidden; showing it again
	// leaves them inactive.
	private List<GameObject>[] inactiveInPanel = { new List<GameObject>(), new List<GameObject>(), new List<GameObject>() };
	// Per panel, the language when it was hidden: OnLocalize reaches active objects only.
	private string[] languageInPanel = new string[3];
	private List<WorldCardTemplate> worldCards = new List<WorldCardTemplate>();
	private List<WeaponCardTemplate> weaponCards = new List<WeaponCardTemplate>();

	void Awake()
	{
		instance = this;
		panels = new GameObject[] { worldPanel, weaponPanel, itemPanel };
	}

	void Start()
	{
		// The starting weapon is owned from the first run.
		if (!GameKeys.GetWeaponAvailable(GameConstants.WeaponIDsPrefabs[0].Key))
		{
			GameKeys.SetWeaponAvailable(GameConstants.WeaponIDsPrefabs[0].Key);
		}

		for (int i = 0; i < LevelManager.instance.worldsXML.Length; i++)
		{
			worldCards.Add(NGUITools.AddChild(mapScrollList.gameObject, worldCardTemplate.gameObject).GetComponent<WorldCardTemplate>());
			worldCards[i].SetupCard(i + 1);
		}
		mapScrollList.Reposition();

		for (int i = 0; i < GameConstants.WeaponIDsPrefabs.Length; i++)
		{
			weaponCards.Add(NGUITools.AddChild(weaponScrollList.gameObject, weaponCardTemplate.gameObject).GetComponent<WeaponCardTemplate>());
			weaponCards[i].SetupCard(i);
		}
		weaponScrollList.Reposition();

		// With nothing saved the selected weapon reads 0, the starting weapon.
		weaponCards[GameKeys.GetSelectedWeapon()].SelectWeapon();

		// Selecting the world selects its furthest open level, so the level to show is read first.
		int level = LevelManager.instance.selectedLevel;
		if (LevelManager.instance.nextLevel)
		{
			LevelManager.instance.nextLevel = false;
			level++;
		}
		worldCards[LevelManager.instance.selectedWorld - 1].SelectWorld();
		worldUI.SelectLevel(level);

		if (LevelManager.instance.storePanel)
		{
			LevelManager.instance.storePanel = false;
			SetPanel(PanelState.ItemSelection);
		}
		else
		{
			SetPanel(PanelState.WorldSelection);
		}
	}

	public void SetPanel(PanelState panel)
	{
		currentPanel = panel;
		for (int i = 0; i < panels.Length; i++)
		{
			if (i != (int)panel)
			{
				ShowPanel(i, false);
			}
		}
		ShowPanel((int)panel, true);
		// Messages to the weapon cards (a starter pack bought in the store) miss them while hidden.
		if (panel == PanelState.WeaponSelection)
		{
			foreach (WeaponCardTemplate card in weaponCards)
			{
				card.CheckWeaponAvailable();
			}
		}

		if (onChangePanel != null)
		{
			onChangePanel(panel);
		}
	}

	private void ShowPanel(int index, bool show)
	{
		GameObject panel = panels[index];
		if (panel.active == show)
		{
			return;
		}
		if (show)
		{
			panel.SetActiveRecursively(true);
			foreach (GameObject hidden in inactiveInPanel[index])
			{
				if (hidden != null)
				{
					hidden.active = false;
				}
			}
			// The bundles refresh their texts only in OnLocalize, which missed them while hidden.
			if (languageInPanel[index] != Localization.instance.currentLanguage)
			{
				foreach (ItemPackageTemplate bundle in panel.GetComponentsInChildren<ItemPackageTemplate>(false))
				{
					bundle.SendMessage("OnLocalize");
				}
			}
		}
		else
		{
			languageInPanel[index] = Localization.instance.currentLanguage;
			inactiveInPanel[index].Clear();
			foreach (Transform child in panel.GetComponentsInChildren<Transform>(true))
			{
				if (!child.gameObject.active)
				{
					inactiveInPanel[index].Add(child.gameObject);
				}
			}
			panel.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Past the item panel the chosen level is played. A locked world goes no further.
	/// </summary>
	private void NextPanel()
	{
		if (currentPanel == PanelState.WorldSelection)
		{
			int world = LevelManager.instance.selectedWorld;
			if (GameKeys.GetWorldEnabled(world) != 1 && !GameKeys.GetIAPAllCities())
			{
				return;
			}
		}
		if (currentPanel == PanelState.ItemSelection)
		{
			LoadingManager.instance.LoadLevel("Gameplay");
		}
		else
		{
			SetPanel(currentPanel + 1);
		}
	}

	private void PreviousPanel()
	{
		if (currentPanel != PanelState.WorldSelection)
		{
			SetPanel(currentPanel - 1);
		}
	}

	public void SelectWorld(int worldID)
	{
		UnselectWorlds();
		LevelManager.instance.SelectWorld(worldID);
	}

	/// <summary>
	/// Unselects every card in the world grid, the unlock-all-cities card included.
	/// </summary>
	public void UnselectWorlds()
	{
		foreach (Transform card in mapScrollList.transform)
		{
			card.SendMessage("Unselect", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnSelectLevel(int level)
	{
		LevelManager.instance.SelectLevel(level);
		if (onSelectLevelEvent != null)
		{
			onSelectLevelEvent();
		}
	}

	public void SelectWeapon(int weaponIndex)
	{
		GameKeys.SetSelectedWeapon(weaponIndex);
		foreach (WeaponCardTemplate card in weaponCards)
		{
			if (card.weaponIndex != weaponIndex)
			{
				card.Unselect();
			}
		}
	}

	public void OnWeaponUpgraded()
	{
		storeManager.UpdateCashLabel();
	}

	/// <summary>
	/// Stars over all worlds, ten levels each.
	/// </summary>
	public void UpdateStars()
	{
		int stars = 0;
		for (int w = 1; w <= LevelManager.instance.worldsXML.Length; w++)
		{
			for (int l = 0; l < 10; l++)
			{
				stars += GameKeys.GetLevelStars(w, l);
			}
		}
		starsLabel.text = stars.ToString();
	}
}
