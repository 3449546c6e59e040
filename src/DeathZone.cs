/*
 * Trigger volume that recycles platforms falling into it and reports each one to the game
 * controller.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    [SerializeField]
    private GameController gameController;    

    //When a platform hits the zone, recycle it and notify the game controller
    public void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged platform count; the PlatformController may sit on a parent of the
        // collider.
        if (other.tag == "platform")
        {
            var platform = other.gameObject.GetComponentInParent<PlatformController>();
            platform._Recycle();
            gameController.OnDeathZoneDestroyPlatform(platform);            
        }
    }
}
