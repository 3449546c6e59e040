/*
 * Shows and stores an on/off choice in PlayerPrefs under prefName, where 0 means on and 1 means
 * off. On enable it reads the stored value, with a missing key counting as on, writes it back and
 * sets the sprite, then hooks the button. Each click flips the state, saves it, swaps the sprite
 * and notifies the consent manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public Sprite imgToggleOn;
    public Sprite imgToggleOff;
    public Button btnToggle;

    //是否按钮打开状态
    public bool isToggleOn = true;

    public string prefName;

    private void OnEnable()
    {
        isToggleOn = (PlayerPrefs.GetInt(prefName, 0) == 0);
        InitChangeToggleState();

        if (btnToggle != null)
        {
            btnToggle.onClick.AddListener(() =>
            {
                isToggleOn = !isToggleOn;
                ChangeToggleState();
            });
        }
    }

    private void OnDisable()
    {
        if (btnToggle != null)
        {
            // Removes every listener on the button, including any added elsewhere, so re-enabling
            // does not stack a second flip handler.
            btnToggle.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// 切换按钮状态
    /// </summary>
    private void ChangeToggleState()
    {
        if (isToggleOn)
        {
            PlayerPrefs.SetInt(prefName, 0);        // 0 代表同意
            btnToggle.GetComponent<Image>().sprite = imgToggleOn;
        }
        else
        {
            PlayerPrefs.SetInt(prefName, 1);        // 1 代表拒绝
            btnToggle.GetComponent<Image>().sprite = imgToggleOff;
        }
        // Only clicks reach this call; the initial setup in InitChangeToggleState saves and
        // redraws without notifying the consent manager.
        Singleton<GDPRConsentManager>.Instance.OnGDPRStatusChange(false);
    }

    /// <summary>
    /// 按钮初始化切换状态
    /// </summary>
    private void InitChangeToggleState()
    {
        if (isToggleOn)
        {
            PlayerPrefs.SetInt(prefName, 0);        // 0 代表同意
            btnToggle.GetComponent<Image>().sprite = imgToggleOn;
        }
        else
        {
            PlayerPrefs.SetInt(prefName, 1);        // 1 代表拒绝
            btnToggle.GetComponent<Image>().sprite = imgToggleOff;
        }
    }
}
