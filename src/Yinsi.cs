using UnityEngine;
using UnityEngine.UI;

public class Yinsi : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Click_Yinsi()
    {
        AdsManagerInfo.Instance.ClickYinsi(()=> { });
    }
}
