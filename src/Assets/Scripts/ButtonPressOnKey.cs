/*
 * On the frame the named input button goes down, invokes the onClick listeners of the Button on
 * this object, but only while this component is active and enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonPressOnKey : MonoBehaviour
{
    private Button b;
    public string Key = "Cancel";

    void Start()
    {
        b = GetComponent<Button>();
    }
    
    void Update()
    {
        if (this.isActiveAndEnabled && Input.GetButtonDown(Key))
        {
            b.onClick.Invoke();
        }
    }
}
