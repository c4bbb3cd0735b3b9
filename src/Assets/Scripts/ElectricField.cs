/*
 * Restarts the Animator's current state at a random normalized time, or at FracStart. Copies of
 * the field therefore start at different points of the cycle. PlaySound and PlaySpark play the two
 * audio sources.
 */
using UnityEngine;

public class ElectricField : MonoBehaviour
{
    private Animator animator;
    public AudioSource activateSource;
    public AudioSource sparkSource;
    public float FracStart;
    public bool RandStart = true;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (RandStart)
        {
            // Normalized time runs from 0 to 1; layer -1 lets the Animator pick the layer that
            // holds the state.
            animator.Play(stateInfo.fullPathHash, -1, Random.Range(0, 1f));
        }
        else
        {
            animator.Play(stateInfo.fullPathHash, -1, FracStart);
        }
    }

    public void PlaySound()
    {
        activateSource.Play();
    }

    public void PlaySpark()
    {
        sparkSource.Play();
    }
}
