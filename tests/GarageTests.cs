using Xunit;

public class GarageTests
{
	[Fact]
	public void G6_ColourIsSavedPerVehicleAndShownAgain()
	{
		Play.Fresh("garage", "cnext", "cnext", "next", "next", "cnext", "next");

		Assert.Contains("player MyCar1(Clone) x 0.00 health 3 colour car1_green", Play.Screen());
		Assert.Equal(new[] { 3, 1, 2 }, PlayerPrefsX.GetIntArray(GameData.PREFS_VEH_COLOR));
	}
}
