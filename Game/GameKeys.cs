using UnityEngine;

/**
 * Define os nomes das chaves de acesso às preferências salvas de jogadores.
 * Todo script que for acessar preferências deve tirar as constantes daqui.
 */
public class GameKeys : MonoBehaviour
{
	//
	//	Cash:
	//
	/// <summary>
	/// Registro de soma de cash
	/// </summary>
	public static readonly string CASH_KEY = "_cash_";
	
	//
	//	Language:
	//
	/// <summary>
	/// Registro de localização
	/// </summary>
	public static readonly string LANGUAGE_KEY = "_language_";
	
	// 
	//	Audio:
	//
	/// <summary>
	/// Registro das configurações de áudio.
	/// </summary>
	public static readonly string AUDIO_KEY = "_audio_";
	
	
	//
	//	Progression:
	//
	/// <summary>
	/// Registro de score total.
	/// </summary>
	public static readonly string TOTAL_SCORE_KEY = "_total_score_";
	/// <summary>
	/// Registro de xp total adicionado ao ranking.
	/// </summary>
	/// Obs: Exposição de API.
	public static readonly string RANKING_XP = "_ranking_xp_";
	/// <summary>
	/// Registro de level atual do ranking.
	/// </summary>
	/// Obs: Exposição de API.
	public static readonly string RANKING_LEVEL = "_ranking_level_";
	
	
	//
	//	World and Level Progression:
	//
	/// <summary>
	/// Registro para a chave de um mundo.
	/// </summary>
	public static readonly string WORLD_ENABLED_KEY = "_world_enabled_"; // o número do mundo é passado no final
	/// <summary>
	/// Registro para o progresso em determinado mundo.
	/// </summary>
	public static readonly string WORLD_PROGRESS_KEY = "_world_progress_"; // o número do mundo é passado no final
	/// <summary>
	/// Registro para o progresso em determinada fase.
	/// </summary>
	public static readonly string LEVEL_STARS_KEY = "_level_stars_"; // o número da fase é passado no final
	/// <summary>
	/// Registro para o score de determinada fase.
	/// </summary>
	public static readonly string LEVEL_SCORE_KEY = "_level_score_"; // o número da fase é passado no final
	
	// 
	// Tutorial:
	//
	/// <summary>
	/// Registro que salva que o jogador já recebeu munição pela primeira vez.
	/// </summary>
	public static readonly string GAVE_INITIAL_AMMO = "_initial_ammo_";
	/// <summary>
	/// Registro que mostra se o jogador já aprendeu a recarregar.
	/// </summary>
	public static readonly string TUTORIAL_RELOAD = "_tutorial_reload_";
	/// <summary>
	/// Registro que mostra se o jogador já fez a parte do tutorial dentro da fase.
	/// </summary>
	public static readonly string TUTORIAL_GAMEPLAY_ENDED = "_tutorial_gameplay_ended_";
	/// <summary>
	/// Registro que mostra se o jogador já fez a parte do tutorial no menu.
	/// </summary>
	public static readonly string TUTORIAL_MENU_ENDED = "_tutorial_menu_ended_";
	/// <summary>
	/// Registro que mostra se o jogador acabou o tutorial.
	/// </summary>
	public static readonly string TUTORIAL_ENDED = "_tutorial_ended_";
	/// <summary>
	/// Registro que mostra se o jogador já trocou de arma.
	/// </summary>
	public static readonly string TUTORIAL_EQUIP = "_tutorial_equip_";
	
	//
	// Weapons:
	//
	/// <summary>
	/// Registro de armas disponíveis.
	/// </summary>
	public static readonly string WEAPON_AVAILABLE_KEY = "_weapon_available_"; // a tag da arma é passada no final
	/// <summary>
	/// Registro de arma selecionada.
	/// </summary>
	public static readonly string WEAPON_SELECTED_KEY = "_weapon_selected_"; // o index selecionado da arma é passado no final
	/// <summary>
	/// Registro de munição de uma arma.
	/// </summary>
	public static readonly string WEAPON_AMMO_KEY = "_weapon_ammo_"; // a tag da arma é preferência é passada no final
	/// <summary>
	/// Registro de todos os levels de uma arma.
	/// </summary>
	public static readonly string[] WEAPON_STAT_LEVEL = 
		{
		"_weapon_level_reloading_",
		"_weapon_level_accuracy_",
		"_weapon_level_clip_size_",
		"_weapon_level_damage_"
		}; // a tag da arma é passada no final
	
	//
	// Items:
	//
	/// <summary>
	/// Registro para o item.
	/// </summary>
	public static readonly string ITEM_KEY = "_item_"; // a tag do item
	/// <summary>
	/// Amounts are stored under "_item_" plus the id and levels under "_item_level_" plus the id,
	/// so an item id starting with "level_" would share a key with another item's level.
	/// </summary>
	public static readonly string ITEM_LEVEL_KEY = "_item_level_";
	
	//
	// IAP:
	//
	/// <summary>
	/// Registro do pacote para comprar todas as cidades
	/// </summary>
	public static readonly string IAP_ALL_CITIES_KEY = "_iap_all_cities_";
	/// <summary>
	/// Registro do pacote para comprar todas as armas
	/// </summary>
	public static readonly string IAP_ALL_WEAPONS_KEY = "_iap_all_weapons_";
	/// <summary>
	/// Registro do pacote starter
	/// </summary>
	public static readonly string IAP_STARTER_PACK_KEY = "_iap_starter_pack_";
	
	// Flurry:
	//
	/// <summary>
	/// Flurry ID for on select weapon on Gameplay scene.
	/// </summary>
	public static readonly string FLURRY_WEAPON_SELECTION = "_weapon_selection_";
	public static readonly string FLURRY_ITEM_SOFT_PURCHASE = "_item_soft_purchase_";
	public static readonly string FLURRY_ITEM_HARD_PURCHASE = "_item_hard_purchase_";
	
	//
	//	Cash:
	//
	
	public static void SetCash(int cash, bool overwrite)
	{
		// With overwrite false the amount is added to the current balance, so a negative amount
		// spends; e.g. balance 100 and cash -30 stores 70. The int sum is not checked for
		// overflow.
		int newValue = cash;
		if (!overwrite)
			newValue += GetCash();
		
		PlayerPrefs.SetInt(CASH_KEY, newValue);
	}
	
	public static int GetCash()
	{
		return PlayerPrefs.GetInt(CASH_KEY, 0);
	}
	
	//
	//	Lingua:
	//
	public static int GetLanguage()
	{
		return PlayerPrefs.GetInt(LANGUAGE_KEY, 0);
	}
	
	public static void SetLanguage(int language)
	{
		PlayerPrefs.SetInt(LANGUAGE_KEY, language);
        // A second flag records that a choice was made, so HaveSelectedLanguage can tell an
        // explicit choice of language 0 from the default 0.
        PlayerPrefs.SetInt("selected" + LANGUAGE_KEY, 1);
	}

    public static bool HaveSelectedLanguage()
    {
        return (PlayerPrefs.GetInt("selected" + LANGUAGE_KEY, 0) > 0);
    }

	//
	//	Áudio:
	//
	public static float GetAudioVolume()
	{
		// With no saved setting the volume is 1.0, full volume.
		return PlayerPrefs.GetFloat(AUDIO_KEY, 1.0f);
	}
	
	public static void SetAudioVolume(float volume)
	{
		PlayerPrefs.SetFloat(AUDIO_KEY, volume);
	}
	
	//
	// Progression:
	//

	public static void SetRankingXP(float xp)
	{
		float oldValue = GetRankingXP();
		// XP accumulates; each call adds xp to the stored total, starting from 0.
		PlayerPrefs.SetFloat(RANKING_XP, oldValue + xp);
	}
	
	public static float GetRankingXP()
	{
		return PlayerPrefs.GetFloat(RANKING_XP, 0);
	}
	
	public static void SetRankingLevel(int level)
	{
		int oldValue = GetRankingLevel();
		// This adds to the stored level rather than replacing it; the level starts at 1, so a
		// first call with 1 stores 2.
		PlayerPrefs.SetInt(RANKING_LEVEL, oldValue + level);
	}
	
	public static int GetRankingLevel()
	{
		// With nothing saved the ranking level starts at 1, not 0.
		return PlayerPrefs.GetInt(RANKING_LEVEL, 1);
	}
	
	//
	//	World and Level Progression:
	//
	
	public static void SetWorldEnabled(int worldID)
	{
		PlayerPrefs.SetInt(WORLD_ENABLED_KEY + worldID.ToString(), 1);
	}

    public static void SetWorldEnabled(int worldID, bool enabled)
    {
        if (enabled)
            PlayerPrefs.SetInt(WORLD_ENABLED_KEY + worldID.ToString(), 1);
        else
            PlayerPrefs.SetInt(WORLD_ENABLED_KEY + worldID.ToString(), 0);
    }
	
	public static int GetWorldEnabled(int worldID)
	{
		int progress;
		// World 1 always reports 1, whatever is stored, so SetWorldEnabled(1, false) has no effect
		// on this reading.
		if (worldID == 1)
		{
			progress = 1;
		} else {
			// Other worlds are enabled only once a value above 0 has been stored for them.
			progress = PlayerPrefs.GetInt(WORLD_ENABLED_KEY + worldID.ToString(), 0);
		}
		
		return progress;
	}

	public static int GetWorldProgress(int worldID)
	{
		int levelProgress = 0;
		if (GetWorldEnabled(worldID) > 0)
			levelProgress = PlayerPrefs.GetInt(WORLD_PROGRESS_KEY + worldID.ToString(), 0);
		
		// The result is capped at 9, and a disabled world reads 0 even if a value is stored; e.g.
		// stored 12 on an enabled world returns 9.
		if (levelProgress > 9)
			levelProgress = 9;
		
	  	return levelProgress;
	}

    public static void SetWorldProgress(int worldID, int progress, bool overwrite)
    {
        int newValue = progress;

        if (!overwrite)
        {
            // The comparison uses the capped, enable-gated reading from GetWorldProgress, not the
            // raw stored value, so on a disabled world any positive progress is written.
            if (newValue > GetWorldProgress(worldID))
                PlayerPrefs.SetInt(WORLD_PROGRESS_KEY + worldID.ToString(), newValue);
        }
        else
        {
            PlayerPrefs.SetInt(WORLD_PROGRESS_KEY + worldID.ToString(), newValue);
        }
    }
  
	public static bool SetTotalScore(int score)
	{
		int totalScore = GetTotalScore() ;
		// Only a strictly higher score is kept; the return value is true only when a new record
		// was written.
		if (score > totalScore)
		{
			PlayerPrefs.SetInt(TOTAL_SCORE_KEY,score);
			return true;
		}
		return false;
	}
	
	public static int GetTotalScore()
	{
	  	return PlayerPrefs.GetInt(TOTAL_SCORE_KEY, 0);
	}
	
	public static bool SetLevelScore(int worldID, int level, int score)
	{
		int oldScore = GetLevelScore(worldID, level);
		if (score > oldScore)
		{
			// Score and star keys join the world and level numbers, e.g. world 2, level 3 gives
			// "_world_progress_2_level_score_3", which never equals the world's own progress key
			// "_world_progress_2".
			PlayerPrefs.SetInt(WORLD_PROGRESS_KEY + worldID + LEVEL_SCORE_KEY + level, score);
			return true;
		}
		return false;
	}
	
	public static int GetLevelScore(int worldID, int level)
	{
	  	return PlayerPrefs.GetInt(WORLD_PROGRESS_KEY + worldID + LEVEL_SCORE_KEY + level, 0);
	}

	public static void SetLevelStars(int worldID, int level, int stars)
	{
		int oldStars = GetLevelStars(worldID, level);
		// Stars only ever rise; a lower or equal count leaves the saved value untouched.
		if (stars > oldStars)
		  	PlayerPrefs.SetInt(WORLD_PROGRESS_KEY + worldID + LEVEL_STARS_KEY + level, stars);
	}
	
	public static int GetLevelStars(int worldID, int level)
	{
	  	return PlayerPrefs.GetInt(WORLD_PROGRESS_KEY + worldID + LEVEL_STARS_KEY + level, 0);
	}
	
	//
	// Tutorial
	//
	
	//
	// Initial Ammo
	//
	public static void SetReceivedInitialAmmo()
	{
		PlayerPrefs.SetInt(GAVE_INITIAL_AMMO, 1);
	}
	
	public static int GetReceivedInitialAmmo()
	{
		return PlayerPrefs.GetInt(GAVE_INITIAL_AMMO, 0);
	}
	
	public static void SetTutorialGameplayEnded()
	{
		PlayerPrefs.SetInt(TUTORIAL_GAMEPLAY_ENDED, 1);
	}

	public static int GetEquipTutorial()
	{
		return PlayerPrefs.GetInt(TUTORIAL_EQUIP, 0);
	}

    public static void SetEquipTutorial()
    {
        PlayerPrefs.SetInt(TUTORIAL_EQUIP, 1);
    }
	
	public static int GetTutorialGameplayEnded()
	{
		return PlayerPrefs.GetInt(TUTORIAL_GAMEPLAY_ENDED, 0);
	}
	
	public static void SetTutorialMenuEnded()
	{
		PlayerPrefs.SetInt(TUTORIAL_MENU_ENDED, 1);
	}
	
	public static int GetTutorialMenuEnded()
	{
		return PlayerPrefs.GetInt(TUTORIAL_MENU_ENDED, 0);
	}
	
	public static void SetTutorialEnded()
	{
		PlayerPrefs.SetInt(TUTORIAL_ENDED, 1);
	}
	
	public static int GetTutorialEnded()
	{
		return PlayerPrefs.GetInt(TUTORIAL_ENDED, 0);
	}
	
	public static void SetTutorialReload()
	{
		PlayerPrefs.SetInt(TUTORIAL_RELOAD, 1);
	}
	
	public static int GetTutorialReload()
	{
		return PlayerPrefs.GetInt(TUTORIAL_RELOAD, 0);
	}
	
	//
	//	Weapons:
	//

	// Available:
	public static bool GetWeaponAvailable(string weaponID)
	{
		// Any positive stored value counts as available; a weapon never set reads false.
		return PlayerPrefs.GetInt(WEAPON_AVAILABLE_KEY + weaponID, 0) > 0;
	}
	
	public static void SetWeaponAvailable(string weaponID)
	{
		PlayerPrefs.SetInt(WEAPON_AVAILABLE_KEY + weaponID, 1);
	}
	
	// Selected:
	public static void SetSelectedWeapon(int weapon)
	{
		// This is a single slot for the whole game; the weapon index is the stored value, not part
		// of the key.
		PlayerPrefs.SetInt(WEAPON_SELECTED_KEY, weapon);
	}
	
	public static int GetSelectedWeapon()
	{
		return PlayerPrefs.GetInt(WEAPON_SELECTED_KEY, 0);
	}
	
	// Ammo:

	public static void SetWeaponAmmo(string weaponID, int ammo, bool overwrite)
	{
        int newValue = ammo;

        // With overwrite false the ammo is added to the current count; with true it replaces it.
        if (!overwrite)
            newValue += GetWeaponAmmo(weaponID);

        PlayerPrefs.SetInt(WEAPON_AMMO_KEY + weaponID, newValue);
	}
	
	public static int GetWeaponAmmo(string weaponID)
	{
		return PlayerPrefs.GetInt(WEAPON_AMMO_KEY + weaponID, 0);
	}
	
	// Stats:
	public static void SetWeaponStatLevel(int statIndex, string weaponID, int level, bool overwrite)
	{
		int newValue = level;
		if (!overwrite)
			newValue += GetWeaponStatLevel(statIndex, weaponID);
		
		// statIndex must be 0 to 3 to index WEAPON_STAT_LEVEL; any other value throws
		// IndexOutOfRangeException.
		PlayerPrefs.SetInt(WEAPON_STAT_LEVEL[statIndex] + weaponID, newValue);
	}
	
	public static int GetWeaponStatLevel(int statIndex, string weaponID)
	{
		return PlayerPrefs.GetInt(WEAPON_STAT_LEVEL[statIndex] + weaponID, 0);
	}

	public static void SetWeaponLevelReloading(string weaponID, int level, bool overwrite)
	{
		SetWeaponStatLevel(0, weaponID, level, overwrite);
	}
	
	public static int GetWeaponLevelReloading(string weaponID)
	{
		return GetWeaponStatLevel(0, weaponID);
	}
	
	public static void SetWeaponLevelClipSize(string weaponID, int level, bool overwrite)
	{
		SetWeaponStatLevel(1, weaponID, level, overwrite);
	}
	
	public static int GetWeaponLevelClipSize(string weaponID)
	{
		return GetWeaponStatLevel(1, weaponID);
	}
	
	public static void SetWeaponLevelAccuracy(string weaponID, int level, bool overwrite)
	{
		SetWeaponStatLevel(2, weaponID, level, overwrite);
	}
	
	public static int GetWeaponLevelAccuracy(string weaponID)
	{
		return GetWeaponStatLevel(2, weaponID);
	}
	
	public static void SetWeaponLevelDamage(string weaponID, int level, bool overwrite)
	{
		SetWeaponStatLevel(3, weaponID, level, overwrite);
	}
	
	public static int GetWeaponLevelDamage(string weaponID)
	{
		return GetWeaponStatLevel(3, weaponID);
	}
	
	//
	// Items:
	//
	
	// Amount:
	public static int GetItemAmount(string itemID)
	{
		// With no default given, PlayerPrefs returns 0 for an item never set.
		return PlayerPrefs.GetInt(ITEM_KEY + itemID);
	}
	
	public static void SetItemAmount(string itemID, int amount, bool overwrite)
	{
		int newValue = amount;
		if (!overwrite)
			newValue += GetItemAmount(itemID);
		
		PlayerPrefs.SetInt(ITEM_KEY + itemID, newValue);
	}
	
	// Level:
	public static int GetItemLevel(string itemID)
	{
		return PlayerPrefs.GetInt(ITEM_LEVEL_KEY + itemID, 0);
	}
	
	public static void SetItemLevel(string itemID, int level, bool overwrite)
	{
		int newValue = level;
		if (!overwrite)
			newValue += GetItemLevel(itemID);
		
		PlayerPrefs.SetInt(ITEM_LEVEL_KEY + itemID, newValue);
	}
	
	
	//
	// IAP:
	//
	public static void SetIAPAllCities () {PlayerPrefs.SetInt(IAP_ALL_CITIES_KEY, 1);}
	/// <summary>
	/// Only the exact value 1 counts as bought, whereas weapon availability accepts any positive
	/// value.
	/// </summary>
	public static bool GetIAPAllCities () {return (PlayerPrefs.GetInt(IAP_ALL_CITIES_KEY,0) == 1 ? true : false);}

	public static void SetIAPAllWeapons () {PlayerPrefs.SetInt(IAP_ALL_WEAPONS_KEY, 1);}
	public static bool GetIAPAllWeapons () {return (PlayerPrefs.GetInt(IAP_ALL_WEAPONS_KEY,0) == 1 ? true : false);}

	public static void SetIAPStarterPack () {PlayerPrefs.SetInt(IAP_STARTER_PACK_KEY, 1);}
	public static bool GetIAPStarterPack () {return (PlayerPrefs.GetInt(IAP_STARTER_PACK_KEY,0) == 1 ? true : false);}
}
