/*
 * On start, spawns one Radar child from Prefab for each object tagged "Finish" and gives it that
 * object's LandingController; Update deactivates the whole group once the shared PaddleState is no
 * longer ALIVE.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RadarMaster : ComponentStateBehaviour<PaddleState>
{
  public Transform Prefab;
  private List<Radar> children;

  // Use this for initialization
  void Start()
  {
    List<LandingController> landers = GameObject.FindGameObjectsWithTag("Finish")
    .Select(go => go.GetComponent<LandingController>())
    .ToList();

    children = new List<Radar>();

    foreach (LandingController lander in landers)
    {
      Transform prefab = Instantiate<Transform>(Prefab, transform.position, transform.rotation, transform);
      Radar radar = prefab.GetComponent<Radar>();
      radar.lander = lander;
      children.Add(radar);
    }
  }

  void Update()
  {
    if (!ComponentState.ALIVE)
      gameObject.SetActive(false);
  }
}
