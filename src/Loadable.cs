/// <summary>
/// Four colour-named values with explicit integer codes from zero to three.
/// </summary>
public enum Loadable
{
    White = 0,
    Yellow = 1,
    Green = 2,
    Red = 3,
}
