/*
 * Keeps the player's health, armor and grenade counts and shows them on the health bar, armor bar
 * and blood border. SetHealth takes damage from armor first and reports death to GameManager.
 * AddGranade and UseGranade keep a count per grenade name and a running total in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
	
	public PowerUpController[] kindGranades;
	[HideInInspector]
	public int totalGranades;
	/// <summary>
	/// Count per grenade name; UseGranade matches it against the PowerUpController's object name.
	/// </summary>
	private Dictionary<string, int> granades = new Dictionary<string, int>();
	
	public float maxHeath;
	public float curHealth;
	public float armor;
	public UISlider healthBar;
	public UISlider armorBar;
	public UISprite bloodBorder;

	public void Awake() {
		curHealth = maxHeath;
		totalGranades = 0;
		if(healthBar) {
			healthBar.sliderValue = curHealth/maxHeath;
		}
		if(armorBar) {
			// The armor bar is full when armor equals twice the maximum health.
			armorBar.sliderValue = armor/(maxHeath*2f);
		}
		bloodBorder.alpha = 0f;
	}
	
	public void BuffArmor(float amount) {
		
		armor += amount;
		if(armorBar) {
			armorBar.sliderValue = armor/(maxHeath*2f);
		}
		
	}
	
	public void SetHealth(float healthValue) {
		
		// In the tutorial, every change, heals included, is ignored once health is at or below
		// half.
		if(LevelManager.instance.loadTutorial && curHealth <= maxHeath / 2) {
			return; //avoid dying in tutorial
		}
		
		if(healthValue < 0f && armor > 0) {
			// Armor absorbs damage first: 30 damage against 10 armor leaves 20 for health and 0
			// armor, while 5 damage against 10 armor leaves 5 armor and health unchanged.
			if(-healthValue >= armor) {
				healthValue += armor;
				armor = 0f;
			}
			else {
				armor += healthValue;
				healthValue = 0f;
			}
		}
		curHealth += healthValue;
		if(curHealth > maxHeath) {
			curHealth = maxHeath;
		}
		if(healthBar) {
			healthBar.sliderValue = curHealth/maxHeath;
		}
		if(armorBar) {
			armorBar.sliderValue = armor/(maxHeath*2f);
		}
		// Opacity grows from 0 at full health to MaxOpacityBloodBorder at zero health.
		bloodBorder.alpha = ((maxHeath - curHealth)*(GameConstants.MaxOpacityBloodBorder))/maxHeath;
		
		//Check death
		if(curHealth <= 0f) {
			curHealth = 0;
			GameManager.instance.OnDeath();
		}
	}
	
	
	public void AddGranade(string granade) {
		GameKeys.SetItemAmount(granade, 1, false);
		granades[granade] = (granades.ContainsKey(granade) ? granades[granade] : 0) + 1;
		totalGranades++;
		
		// make sure item is auto selected after player pick it up
		GameManager.instance.SelectItem(granade);
		
	}

	public void UseGranade(PowerUpController granade) {
		if (granades.ContainsKey(granade.name) && granades[granade.name] > 0) {
			granade.ExplodeGranade();
			granades[granade.name] --;
			totalGranades --;
		}
	}
	
}
