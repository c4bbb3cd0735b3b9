using UnityEngine;
using UnityEngine.Events;

public class TestThing : MonoBehaviour
{
    public UnityEvent OnClick, OnUnclick;
    private bool state;
    

    // Start is called before the first frame update
    void Start()
    {
        state = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0) && !ClickUtil.IsPointerOverUI(0))
        {
            OnClick?.Invoke();
            state = true;
        }
        else if(state)
        {
            state = false;
            OnUnclick.Invoke();
        }

        
    }

}
