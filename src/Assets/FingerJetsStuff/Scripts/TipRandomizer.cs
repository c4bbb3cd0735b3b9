using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TipRandomizer : MonoBehaviour
{
    public string[] Tips;
    public Text Text;
    public TextMeshProUGUI TextPro;
    
    // Start is called before the first frame update
    void Start()
    {
        var i = Random.Range(0, Tips.Length);
        if (Text != null)
        {
            Text.text = Tips[i];
        }
        if (TextPro != null)
        {
            TextPro.text = Tips[i];
        }
    }
}
