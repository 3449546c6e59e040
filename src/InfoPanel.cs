/*
 * Shows or hides a manage-data button once the MAX SDK initializes. The button appears only when
 * the consent dialog state is Applies, and debug builds always show it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class InfoPanel : MonoBehaviour
{
    public GameObject btnManageData;

    void Start()
    {
        MaxSdkCallbacks.OnSdkInitializedEvent += (MaxSdkBase.SdkConfiguration sdkConfiguration) =>
        {
            if (sdkConfiguration.ConsentDialogState == MaxSdkBase.ConsentDialogState.Applies)

            {
                // This calls the private method below, not the consent manager's event.
                OnGDPRVerified(true);
            }
            else
            {
                OnGDPRVerified(false);
            }
        };
    }

    void OnSdkInitializedEvent(string adUnitId)
    {
        Invoke("TryVerifyGDPRWithDelay", 3);
    }

    void OnGDPRVerified(bool isGDPRApplicable)
    {
        // Debug builds force the button visible whatever the SDK reports.
        if (Debug.isDebugBuild == true)
        {
            isGDPRApplicable = true;
        }

        if (isGDPRApplicable)
        {
            btnManageData.SetActive(true);
        }
        else
        {
            btnManageData.SetActive(false);
        }
    }
}
