/// <summary>
/// Names three page values, including a member called Null that is an ordinary enum value, not a
/// null reference.
/// </summary>
public enum Page
{
    Home,
    After,
    Null
}
