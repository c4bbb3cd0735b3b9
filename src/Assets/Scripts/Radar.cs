/*
 * Rotates this object to point from itself toward one lander and shows the distance as a whole
 * number, hiding the arrow and text inside Threshold or once the lander is completed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Radar : MonoBehaviour
{
  public TextMeshProUGUI distanceText;
  public GameObject arrow;
  public LandingController lander;
  Vector3 eulers;

  public float Threshold = 3.0f;

  void Start()
  {
    eulers = new Vector3(0.0f, 0.0f, 0.0f);
  }

  void Update()
  {
    float distance = Vector2.Distance(lander.transform.position, transform.position);
    if (distance < Threshold || lander.completed)
    {
      arrow.SetActive(false);
      distanceText.gameObject.SetActive(false);
    }
    else
    {
      distanceText.gameObject.SetActive(true);
      arrow.SetActive(true);
      Vector2 direction = lander.transform.position - transform.position;
      // The angle is measured from +x, so a lander directly to the right gives a z rotation of 0.
      eulers.z = Vector2.SignedAngle(Vector2.right, direction);
      transform.eulerAngles = eulers;
      // The cast truncates, so a distance of 12.8 shows "12".
      distanceText.text = string.Format("{0}", (int) distance);
    }
  }
}
