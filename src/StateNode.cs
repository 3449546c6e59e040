/// <summary>
/// Names three state values, which take the default codes zero, one and two.
/// </summary>
public enum StateNode {
    Load,
    Menu,
    Game
}
