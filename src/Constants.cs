/// <summary>
/// Holds BALLS, whose values skip numbers: 2 to 5, then 9 to 11, then 15 to 17.
/// </summary>
public static class Constants
{
	public enum BALLS
	{
		GREEN = 2,
		ORANGE,
		PURPLE,
		RED,
		SAPPHIRE = 9,
		AMETHYST,
		RUBY,
		EMERALD = 15,
		GRAY,
		CARROT
	}
}
