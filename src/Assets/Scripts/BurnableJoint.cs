/*
 * Detaches this object when any collider enters its trigger. It disables the FixedJoint2D found in
 * its children, its own Joint2D and every Joint2D in its children, and lifts all Rigidbody2D
 * constraints. It then turns itself off so this happens only once, shows Effects and destroys them
 * after five seconds. EnableBurnCam shows BurnCam for BurnCamLength seconds, then hides it and
 * stops the first AudioSource under Effects.
 */
using UnityEngine;

public class BurnableJoint : MonoBehaviour
{
    public GameObject Effects;
    public GameObject BurnCam;
    public float BurnCamLength = 3f;

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (!enabled)
            return;
        var myjoint = GetComponentInChildren<FixedJoint2D>();
        myjoint.enabled = false;

        var joint = GetComponent<Joint2D>();
        Debug.Log(obj.tag);
        if (joint)
        {
            joint.enabled = false;
        }
        
        var joints = GetComponentsInChildren<Joint2D>();
        foreach (var j in joints) {
            j.enabled = false;
        }
        
        var rbody = GetComponent<Rigidbody2D>();
        rbody.constraints = RigidbodyConstraints2D.None;
        
        // Because enabled is checked first, turning this off makes every later trigger return at
        // once.
        this.enabled = false;

        this.Effects.SetActive(true);
        Destroy(Effects, 5);
    }

    void EnableBurnCam()
    {
        BurnCam.SetActive(true);
        // Invoke finds the method by its name string, so renaming DisableBurnCam would silently
        // stop the camera from being hidden.
        Invoke("DisableBurnCam", BurnCamLength);
    }

    void DisableBurnCam()
    {
        BurnCam.SetActive(false);
        AudioSource audioSource = Effects.GetComponentInChildren<AudioSource>();
        if (audioSource == null)
            return;
        audioSource.Stop();
    }
}
