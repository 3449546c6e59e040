using UnityEngine;

/// <summary>
/// Turns its object 100 degrees per second about z, every frame.
/// </summary>
public class LoadingSprite : MonoBehaviour
{
    const float speed = 100f;
    // Update is called once per frame
    public void Update()
    {
        this.transform.Rotate(Vector3.forward * Time.deltaTime * speed);
    }
}
