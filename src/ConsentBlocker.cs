/*
 * Sets GameController.isRescue while this object is enabled and clears it when disabled.
 */
using UnityEngine;

public class ConsentBlocker : MonoBehaviour
{
    private void OnEnable()
    {
        GameController.isRescue = true;
    }

    private void OnDisable()
    {
        GameController.isRescue = false;
    }
}
