using System.Collections.Generic;
using UnityEngine;

public class ServerData : MonoBehaviour
{
    public string gameid;
    public string gamename;
    public string platid;
    public string platname;
    public string status;
    public Dictionary<string, PlatData> data;
    public string Versionnumber;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

public class PlatData : MonoBehaviour
{
    public string status;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
