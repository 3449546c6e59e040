/*
 * Every frame, hides this object by scaling it to zero during gameplay or while isRescue is set,
 * and shows it otherwise.
 */
using UnityEngine;

public class ConsentFixAlert : MonoBehaviour
{
    void Update()
    {
        if (GameController.isGamePlay || GameController.isRescue)
        {
            transform.localScale = Vector3.zero;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }
}
