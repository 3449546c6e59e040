/*
 * Fills the two revive-screen labels with words translated through Lang when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CNcsript : MonoBehaviour
{
    [SerializeField]
    private Text SecondChance;
    [SerializeField]
    private Text Continue;
    void Start(){
        SecondChance.text = Lang.Instance().getWord("SECOND CHANCE");
        Continue.text = Lang.Instance().getWord("CONTINUE");
    }
    
    void Update()
    {
        
    }
}
