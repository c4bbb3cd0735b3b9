/*
 * Each frame it shows the Paddle's PaddleState as text: velocity, fuel, coins and elapsed time.
 * Velocity turns red above the PaddleExploder's MaxImpactMagnitude, and fuel turns red at 10 or
 * less.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugHudRenderer : MonoBehaviour
{
    public Text velocityText;
    public Text fuelText;
    public Text coinText;
    public Text timerText;
    public Text scoreText;
    private PaddleState ComponentState;
    private PaddleExploder exploder;
    // Start is called before the first frame update
    void Start()
    {
        var paddleObject = GameObject.FindWithTag("Paddle");
        ComponentState = paddleObject.GetComponent<PaddleState>();
        exploder = paddleObject.GetComponent<PaddleExploder>();
    }

    // Update is called once per frame
    void Update()
    {
        velocityText.text = String.Format("Velocity: {0:F2}", ComponentState.VELOCITY);
        // A velocity exactly at the limit still shows green.
        if (ComponentState.VELOCITY > exploder.MaxImpactMagnitude)
        {
            velocityText.color = Color.red;
        }
        else
        {
            velocityText.color = Color.green;
        }
        fuelText.text = String.Format("Fuel: {0:F2}", ComponentState.FUEL);
        if (ComponentState.FUEL > 10)
        {
            fuelText.color = Color.green;
        }
        else
        {
            fuelText.color = Color.red;
        }
        coinText.text = String.Format("Coins: {0}", ComponentState.COINS);
        // Only the minute and second parts are shown. Example: 3725 s is 1:02:05 and displays as
        // "Timer: 02:05".
        TimeSpan t = TimeSpan.FromSeconds(ComponentState.ELAPSED);
        timerText.text = string.Format ("Timer: {0:D2}:{1:D2}", t.Minutes, t.Seconds);
        
    }
}
