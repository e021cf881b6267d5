/*
 * At Start, links each TabButton to its position in TabManager.tabButtons. A click then calls
 * SelectTab, which gives the chosen button the active sprite and shows its panel, while every
 * other button gets the passive sprite and its panel is hidden.
 */
using System;
using UnityEngine;


public class TabButton : MonoBehaviour
{
    private int tabIndex;
    private TabManager manager;
    public GameObject panelToShow;
    public UISprite spriteImage;

    /// <summary>
    /// Must run before OnClick, because manager stays null until it is set here.
    /// </summary>
    public void SetIndex(int index, TabManager manager)
    {
        this.manager = manager;
        this.tabIndex = index;
    }

    void OnClick()
    {
        manager.SelectTab(tabIndex);
    }
}

public class TabManager : MonoBehaviour
{
	
	public String spriteButtonActive;
	public String spriteButtonPassive;
    public TabButton[] tabButtons;

    void Start()
    {

        for (int i = 0; i < tabButtons.Length; i++)
        {
            tabButtons[i].SetIndex(i, this);
        }
    }

    public void SelectTab(int index)
    {
        // An index outside the array leaves every tab passive and every panel hidden.
        for (int i = 0; i < tabButtons.Length; i++)
        {
            if (i == index)
            {
                tabButtons[i].spriteImage.spriteName = spriteButtonActive;
                if (tabButtons[i].panelToShow)
                {
                    tabButtons[i].panelToShow.SetActiveRecursively(true);
                }
            }
            else
            {
                tabButtons[i].spriteImage.spriteName = spriteButtonPassive;
                if (tabButtons[i].panelToShow)
                {
                    tabButtons[i].panelToShow.SetActiveRecursively(false);
                }
            }
        }
    }
}
