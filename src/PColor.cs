/// <summary>
/// Seven colours, RED = 0 through GREEN = 6, in declaration order.
/// </summary>
public enum PColor
{
	RED,
	BLUE,
	YELLOW,
	PINK,
	ORANGE,
	TEAL,
	GREEN
}
