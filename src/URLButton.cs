/*
 * When clicked, opens the trimmed text of the button's first child Text component as a URL.
 * Nothing happens if the button has no child or the first child has no Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class URLButton : MonoBehaviour
{
    private Button thisButton;

    private void Awake()
    {
        thisButton = GetComponent<Button>();
    }

    private void OnEnable()
    {
        thisButton.onClick.AddListener(() =>
        {
            if (thisButton.transform.childCount > 0 && thisButton.transform.GetChild(0).GetComponent<Text>() != null)
            {
                Application.OpenURL(thisButton.transform.GetChild(0).GetComponent<Text>().text.Trim());
            }
        });
    }

    private void OnDisable()
    {
        if (thisButton != null)
        {
            thisButton.onClick.RemoveAllListeners();
        }
    }
}
