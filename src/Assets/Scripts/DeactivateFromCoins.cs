using UnityEngine;

public class DeactivateFromCoins : MonoBehaviour
{
    public int DeactivateCoins;
    private PaddleState paddle;
    
    // Start is called before the first frame update
    void Start()
    {
        paddle = GameObject.FindWithTag("Paddle").GetComponent<PaddleState>();
    }

    // Update is called once per frame
    void Update()
    {
        if (paddle.COINS >= DeactivateCoins)
        {
            // The message is sent before deactivating, to components on this object.
            SendMessage("RememberTutorialClosed");
            gameObject.SetActive(false);
        }
    }
}
