/// <summary>
/// The wrapper class for the Android implementation of MAX SDK's methods.
/// </summary>
public class MaxSdk : MaxSdkAndroid {}
