/*
 * While enabled, turns off the parent's PlayerInputController, makes its Rigidbody2D kinematic and
 * calls OnTimelineStart; when disabled, it restores both and calls OnPlay.
 */
using UnityEngine;

public class PlayerInputDisabler : MonoBehaviour
{
  private PlayerInputController pic;
  private Rigidbody2D body;
  private GameController gc;

  private void Awake()
  {
    // Looked up once in Awake, so it is already set when OnEnable and OnDisable run.
    gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
  }

  private void OnEnable()
  {
    // The parent components are fetched again on every enable.
    pic = GetComponentInParent<PlayerInputController>();
    body = GetComponentInParent<Rigidbody2D>();

    pic.enabled = false;
    body.isKinematic = true;

    gc.OnTimelineStart();
  }

  private void OnDisable()
  {
    pic.enabled = true;
    body.isKinematic = false;
    if (gc != null)
      gc.OnPlay();
  }
} // PlayerInputDisabler
