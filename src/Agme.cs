using UnityEngine;
using UnityEngine.UI;

public class Agme : MonoBehaviour
{
    [SerializeField] Text txt;

    // Start is called before the first frame update
    void Start()
    {
        txt.text = Lang.Instance().getWord("EQUIP");;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
