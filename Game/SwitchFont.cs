/*
 * Keeps one persistent instance that points each reference UIFont's replacement at a font loaded
 * from Resources/Fonts, chosen by the stored language. fontIDs maps a language number to one of
 * three name groups, and each group's entries line up by index with fonts.
 */
using UnityEngine;

public class SwitchFont : MonoBehaviour 
 {
     public static SwitchFont instance;
     public UIFont[] fonts;
     public string[] ocidental, chinese, korean;
     public int[] fontIDs;
     private string[][] fontGroups;

     private void Awake()
     {
         if(SwitchFont.instance == null)
         {
             SwitchFont.instance = this;
             fontGroups = new string[][]{ ocidental, chinese, korean };
             DontDestroyOnLoad(this.gameObject);
         }
         else
         {
             Destroy(this.gameObject);
         }
     }
     
     public void UpdateFonts()
     {
         int language = GameKeys.GetLanguage();
         
         // Replacements are cleared before unloading so the previously loaded fonts are no longer
         // referenced and can be released.
         for(int i=0; i<fonts.Length; i++) fonts[i].replacement = null;
         Resources.UnloadUnusedAssets();
         
         for(int i=0; i<fonts.Length; i++)
            Switch(fonts[i], fontGroups[fontIDs[language]][i]);
     }
     
     public void Switch(UIFont font, string newFontName)
     {
        UIFont newFont = ((GameObject)Resources.Load("Fonts/"+newFontName)).GetComponent<UIFont>();
         
        font.replacement = newFont;
     }
     
     public void SelectLanguage(int language)
     {
        // The language index must be valid both for Localization's list and for fontIDs.
        Localization.instance.currentLanguage = Localization.instance.languages[language].name;
        GameKeys.SetLanguage( language );
        UpdateFonts();
     }
     private void OnDestroy() 
     {
        if(instance == this)
            instance = null;
     }   
 }
