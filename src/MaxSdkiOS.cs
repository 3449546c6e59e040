/// <summary>
/// The wrapper class for the iOS implementation of MAX SDK's methods.
/// </summary>
public class MaxSdkiOS : MaxSdkBase
{
    /// <summary>
    /// The static constructor runs once, before the type is first used, and calls InitCallbacks.
    /// </summary>
    static MaxSdkiOS()
    {
        InitCallbacks();
    }
}
