/*
 * Spins and pulses a loading icon. _Update is not Unity's Update, so a caller must invoke it every
 * frame. Show and Hide only toggle the Image, so the transform keeps animating.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingIcon : MonoBehaviour
{
    private const float speed = -350;
    private const float inOutSpeed = 3f;
    private Vector3 initialScale = Vector3.one;

    [SerializeField] private Image icon = null;

    public void _Update()
    {
        this.transform.Rotate(Vector3.forward * Time.deltaTime * speed);
        // Reduces to initialScale times (1 + sin/6). With initialScale one, the scale swings
        // between about 0.833 and 1.167, once every 2π/3 ≈ 2.09 seconds.
        this.transform.localScale = (initialScale * 2f + ((initialScale / 3f) * Mathf.Sin(UnityEngine.Time.time * inOutSpeed))) * 0.5f;
    }

    public void Show()
    {
        icon.enabled = true;
    }

    public void Hide()
    {
        icon.enabled = false;
    }
}
