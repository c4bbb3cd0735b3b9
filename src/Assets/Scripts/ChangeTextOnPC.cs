using UnityEngine;
using TMPro;

public class ChangeTextOnPC : MonoBehaviour
{
    /// <summary>
    /// A string set per instance in the inspector.
    /// </summary>
    public string Text;
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
