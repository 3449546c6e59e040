/// <summary>
/// Two haptic kinds, Selection (0) and Success (1).
/// </summary>
public enum HapticType
{
	Selection,
	Success
}
