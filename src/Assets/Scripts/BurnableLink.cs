/*
 * When a collider tagged Burner enters this link's trigger, passes the link's HingeJoint2D to Burn
 * on the Rope found by the base class.
 */
using UnityEngine;

public class BurnableLink : ComponentStateBehaviour<Rope>
{

    public void Burn() {
        var joint = GetComponent<HingeJoint2D>();
        ComponentState.Burn(joint);
    }
    
    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag != "Burner")
            return;

        this.Burn();
    }
}
