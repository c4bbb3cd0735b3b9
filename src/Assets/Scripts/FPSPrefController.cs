using UnityEngine;

public class FPSPrefController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Stays hidden unless the FPS display was turned on; the stored default is off.
        gameObject.SetActive(FingerJetsPrefs.FPS);
    }
}
