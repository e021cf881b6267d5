/*
 * Switches the menu to Portuguese through the options popup and checks that labels on the world,
 * item and weapon panels change at once. The font replacement must take effect, the choice must be
 * saved as language 1, and a later run straight into the menu must come up in Portuguese again.
 */
using Xunit;

namespace Game.Tests
{
	public class LanguageTests : MenuPlay
	{
		[Fact]
		public void PopupSwitchesTextsAndFontsAndIsSaved()
		{
			Menu(0);
			Assert.Equal("Unlock all cities", Text("UnlockAllCitiesCard/titleLabel"));
			Assert.Null(SwitchFont.instance.fonts[0].replacement);
			Do("tap ButtonOptions", "tap LanguagePopup/Portuguese");
			Assert.Equal("Desbloquear todas as cidades", Text("UnlockAllCitiesCard/titleLabel"));
			Assert.NotNull(SwitchFont.instance.fonts[0].replacement);
			Assert.Equal(1, GameKeys.GetLanguage());
			Assert.True(GameKeys.HaveSelectedLanguage());
			Do(ToItems, ToItems);
			Assert.Equal("Pacote de batalha", Text("BattlefieldPack/title"));
			Assert.Equal("3 Kit medico", Text("BattlefieldPack/item1Label"));
			Do("tap ButtonPreviousPanel");
			Assert.Equal("Pistola", Text("WeaponCard1/Name"));
			Assert.Equal("Melhorar", Text("WeaponCard1/ButtonUpgrade/Text"));
			Assert.Equal("Comprar", Text("UnlockAllWeaponsCard/labelPackagePrice"));

			Menu(0);
			Assert.Equal("Desbloquear todas as cidades", Text("UnlockAllCitiesCard/titleLabel"));
			Assert.Equal("Gangue do Cobra", Text("wantedEnemyName"));
			NoErrors();
		}
	}
}
