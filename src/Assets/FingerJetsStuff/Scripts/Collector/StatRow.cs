using UnityEngine;
using TMPro;

public class StatRow : MonoBehaviour
{
    public FJStat Key;
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Value;

    private void OnValidate()
    {
        var statInfo = StatsHandler.StatInfo[Key];
        var friendlyName = statInfo.FriendlyName;
            
        Name.text = friendlyName;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void UpdateDeets()
    {
        var statInfo = StatsHandler.StatInfo[Key];
        var value = StatsHandler.Instance.GetStat(Key);
        var friendlyName = statInfo.FriendlyName;
            
        Name.text = friendlyName;
        Value.text = statInfo.Formatter(value);
    }
}
