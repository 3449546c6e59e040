/*
 * Runs the consent flow on top of the MAX SDK. When the SDK finishes initializing, it either
 * reports success at once or works out whether the rules apply and, if so, opens consent windows.
 * Button handlers move between the windows; before showing the next window, each hides whichever
 * one currentActiveWindow points to. Choices persist in PlayerPrefs, and the "toggleanalytics" and
 * "toggleads" keys are only read here. OnGDPRStatusChange is the common exit: it writes or clears
 * the verified keys and raises OnGDPRVerified.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GDPRConsentManager : Singleton<GDPRConsentManager>
{
    public GameObject consentWindow;
    public GameObject consentManageDataWindow;
    public GameObject consentSettingWindow;
    public GameObject consentAlertWindow;
    public GameObject fixConsentAlertWindow;

    public Button consentSettingBackButton;
    public Button consentSettingCloseButton;

    bool hasConsentTaken;
    bool isGDPRApplicable;
    bool isPersonalizedContentallowed;
    /// <summary>
    /// The single consent window currently on screen, hidden by the next handler that runs; null
    /// until the first window opens.
    /// </summary>
    GameObject currentActiveWindow;

    /// <summary>
    /// Raised with true when consent is complete or not needed, and with false when the stored
    /// toggles leave consent incomplete.
    /// </summary>
    public static event Action<bool> OnGDPRVerified;

    void Start()
    {
        // Subscribed in Start, so the check runs once per SDK initialization. A stored
        // "isGDPRVerified" key, or an Unknown dialog state, skips every window and reports true
        // straight away.
        MaxSdkCallbacks.OnSdkInitializedEvent += (MaxSdkBase.SdkConfiguration sdkConfiguration) =>

        {
            if (PlayerPrefs.HasKey("isGDPRVerified") || sdkConfiguration.ConsentDialogState == MaxSdkBase.ConsentDialogState.Unknown)
            {
                if (OnGDPRVerified != null)
                {
                    OnGDPRVerified(true);
                }
            }
            else
            {
                VerifyGDPRConsent(sdkConfiguration);
            }
        };
    }

    void OnSdkInitializedEvent(string adUnitId)
    {
        Invoke("VerifyGDPRConsent", 1);
    }

    void VerifyGDPRConsent(MaxSdkBase.SdkConfiguration sdkConfiguration)
    {
        Debug.LogError(sdkConfiguration.ConsentDialogState);

        // Only the Applies state counts; Unknown never reaches here, and any other state is
        // treated as not applicable.
        if (sdkConfiguration.ConsentDialogState == MaxSdkBase.ConsentDialogState.Applies)
        {
            isGDPRApplicable = true;
        }
        else
        {
             isGDPRApplicable = false;
        }

        PlayerPrefs.SetInt("isGDPRApplicable", isGDPRApplicable ? 1 : 0);

        if (!PlayerPrefs.HasKey("isGDPRVerified"))
        {
            CheckForGDPR();
        }
    }

    public void CheckForGDPR()
    {
        // Where the rules don't apply, full consent is assumed, persisted and reported, and no
        // window is shown.
        if (isGDPRApplicable == false)
        {
            hasConsentTaken = true;
            isPersonalizedContentallowed = true;

            PlayerPrefs.SetInt("isPersonalizedContentallowed", 1);
            PlayerPrefs.SetInt("hasConsentTaken", 1);

            OnGDPRStatusChange(true);
        }
        else
        {
            // GetInt returns 0 for a missing key, so a fresh install counts as consent not yet
            // taken.
            hasConsentTaken = PlayerPrefs.GetInt("hasConsentTaken") != 0;
            if (!hasConsentTaken)
            {
                OpenConsentWindow();
            }
            else
            {
                // A toggle value of 0, or a missing key, means that purpose is allowed. For
                // example, toggleanalytics = 1 makes isAnalytics false, so the fix alert opens and
                // the status is reported false.
                bool isAnalytics = PlayerPrefs.GetInt("toggleanalytics") == 0;
                bool isAds = PlayerPrefs.GetInt("toggleads") == 0;

                if (!isAnalytics || !isAds)
                {
                    fixConsentAlertWindow.SetActive(true);
                    currentActiveWindow = fixConsentAlertWindow;

                    OnGDPRStatusChange(false);
                }
            }
        }
    }

    public void OpenConsentWindow()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentWindow.SetActive(true);
        currentActiveWindow = consentWindow;
    }

    public void OnGiveConsentButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        PlayerPrefs.SetInt("hasConsentTaken", 1);

        OnGDPRStatusChange(true);
    }

    #region Manage Data Settings

    public void OnManageDataSettingsButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentManageDataWindow.SetActive(true);
        currentActiveWindow = consentManageDataWindow;
    }

    /// <summary>
    /// openFromInfo picks the exit button. From the info panel, Close just hides the window;
    /// otherwise Back returns to the manage-data window.
    /// </summary>
    public void OpenConsentSettingsButtonPressed(bool openFromInfo)
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentSettingWindow.SetActive(true);
        currentActiveWindow = consentSettingWindow;

        consentSettingCloseButton.gameObject.SetActive(openFromInfo);
        consentSettingBackButton.gameObject.SetActive(!openFromInfo);
    }

    public void OnConsentSettingAcceptButtonPressed()
    {
        bool isAnalytics = PlayerPrefs.GetInt("toggleanalytics") == 0;
        bool isAds = PlayerPrefs.GetInt("toggleads") == 0;

        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        // If either toggle is off, the alert window opens and the verified keys are cleared; if
        // both are on, the status is reported true.
        if (!isAnalytics || !isAds)
        {
            consentAlertWindow.SetActive(true);
            currentActiveWindow = consentAlertWindow;

            OnGDPRStatusChange(false);
        }
        else
        {
            OnGDPRStatusChange(true);
        }

        // Set in both branches, so the next CheckForGDPR goes to the toggle check instead of the
        // first consent window.
        PlayerPrefs.SetInt("hasConsentTaken", 1);
    }

    /// <summary>
    /// The Back and Close buttons keep whatever state the last open or close handler left them in.
    /// </summary>
    public void FixConsentStatusButtonPressed(bool openFromInfo = false)
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentSettingWindow.SetActive(true);
        currentActiveWindow = consentSettingWindow;
    }

    public void OnConsentFixSettingsDeclined()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        fixConsentAlertWindow.SetActive(true);
        currentActiveWindow = fixConsentAlertWindow;
    }

    public void OnConsentSettingsBackButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        consentManageDataWindow.SetActive(true);
        currentActiveWindow = consentManageDataWindow;
    }

    /// <summary>
    /// Puts the buttons back to the Back-visible default before hiding, so a later
    /// FixConsentStatusButtonPressed shows Back.
    /// </summary>
    public void OnConsentSettingCloseButtonPressed()
    {
        consentSettingCloseButton.gameObject.SetActive(false);
        consentSettingBackButton.gameObject.SetActive(true);

        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
    }
    #endregion

    public void OnGDPRStatusChange(bool status)
    {
        if (status == false)
        {
            // Clearing "isGDPRVerified" stops Start from skipping the flow on the next SDK
            // initialization.
            PlayerPrefs.DeleteKey("isPersonalizedContentallowed");
            PlayerPrefs.DeleteKey("isGDPRVerified");
        }
        else
        {
            PlayerPrefs.SetInt("isPersonalizedContentallowed", 1);
            PlayerPrefs.SetInt("isGDPRVerified", 1);
        }

        if (OnGDPRVerified != null)
        {
            OnGDPRVerified(status);
        }
    }

    /// <summary>
    /// The keys are deleted first, so CheckForGDPR sees no consent. It uses the isGDPRApplicable
    /// value set during this session, which stays false if VerifyGDPRConsent never ran.
    /// </summary>
    public void ResetConsent()
    {
        PlayerPrefs.DeleteKey("isGDPRVerified");
        PlayerPrefs.DeleteKey("hasConsentTaken");

        CheckForGDPR();
    }
}
