/*
 * Each frame, merges keyboard buttons, touches and mouse buttons into left and right engine
 * triggers on the shared PaddleState, and sets them only while ENABLED is true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerInputController : ComponentStateBehaviour<PaddleState>
{
  /// <summary>
  /// Clears both triggers, so the last values written by Update do not stay set while this
  /// component is off.
  /// </summary>
  private void OnDisable()
  {
    if (ComponentState != null)
    {
      ComponentState.LEFT_ENGINE_TRIGGER = false;
      ComponentState.RIGHT_ENGINE_TRIGGER = false;
    }
  }

  private void Update()
  {
    int screenCenter = Screen.width / 2;

    bool fireLeft, fireRight;
    fireLeft = fireRight = false;

    if (Input.GetButton("Left")) fireLeft = true;
    if (Input.GetButton("Right")) fireRight = true;

    foreach (Touch touch in Input.touches)
    {
      // Ended and cancelled touches are ignored.
      if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) continue;

      // Touches over UI are ignored.
      if (ClickUtil.IsPointerOverUI(touch.fingerId)) continue;

      // Halves are split at the screen centre: on a 1080-pixel-wide screen, x below 540 fires left
      // and above 540 fires right, while exactly 540 fires neither.
      if (touch.position.x < screenCenter)
      {
        fireLeft = true;
      }
      else if (touch.position.x > screenCenter)
      {
        fireRight = true;
      }
    }

    // The mouse counts only when there are no touches: button 0 fires left and button 1 fires
    // right.
    if (Input.touchCount == 0)
    {
      fireLeft |= Input.GetMouseButton(0);
      fireRight |= Input.GetMouseButton(1);
    }

    ComponentState.LEFT_ENGINE_TRIGGER = ComponentState.ENABLED && fireLeft;
    ComponentState.RIGHT_ENGINE_TRIGGER = ComponentState.ENABLED && fireRight;
  }
} // PlayerInputController
