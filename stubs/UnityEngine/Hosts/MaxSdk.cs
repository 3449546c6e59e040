// Stand-in for the MAX ad SDK's base classes (MaxSdkBase, MaxSdkAndroid, MaxSdkCallbacks): InitializeSdk prints and,
// on a later frame, raises OnSdkInitializedEvent with the consent state of MAX_CONSENT_DIALOG_STATE
// (Unknown, Applies or DoesNotApply; default DoesNotApply).
using System;
using UnityEngine;

public class MaxSdkBase
{
    public enum ConsentDialogState { Unknown, Applies, DoesNotApply }

    public class SdkConfiguration
    {
        public ConsentDialogState ConsentDialogState;
    }

    protected static void InitCallbacks() { }
}

public class MaxSdkAndroid : MaxSdkBase
{
    public static void InitializeSdk()
    {
        Console.WriteLine("[max] InitializeSdk");
        string state = Environment.GetEnvironmentVariable("MAX_CONSENT_DIALOG_STATE");
        var config = new SdkConfiguration
        {
            ConsentDialogState = string.IsNullOrEmpty(state) ? ConsentDialogState.DoesNotApply : Enum.Parse<ConsentDialogState>(state)
        };
        EngineHost.NextFrame(() => MaxSdkCallbacks.Raise(config));
    }
}

public static class MaxSdkCallbacks
{
    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;

    internal static void Raise(MaxSdkBase.SdkConfiguration config) => OnSdkInitializedEvent?.Invoke(config);

    // A restart of the app (EngineHost.Reset) starts with no listeners.
    internal static void Reset() => OnSdkInitializedEvent = null;
}
