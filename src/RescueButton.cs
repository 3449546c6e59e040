/*
 * A component whose OnEnable and OnDisable hooks are empty and do nothing.
 */
using UnityEngine;

public class RescueButton : MonoBehaviour
{
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }
}
