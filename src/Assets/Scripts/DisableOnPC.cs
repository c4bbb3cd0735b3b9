using UnityEngine;

public class DisableOnPC : MonoBehaviour
{
    public bool invert;
    
    // Start is called before the first frame update
    void Start()
    {
        // When invert is set, the object hides itself at Start.
        if (invert)
        {
            gameObject.SetActive(false);
        }
    }

    public void ExitGame()
    {
        // Application.Quit does nothing in the editor.
        Application.Quit();
    }
}
