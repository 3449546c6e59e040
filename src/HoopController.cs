/*
 * Empty component with no fields and no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HoopController : MonoBehaviour
{
}
