/*
 * In Awake it looks for a T on this object, then in its parents, and stores it in ComponentState
 * for subclasses.
 */
using UnityEngine;

public class ComponentStateBehaviour<T> : MonoBehaviour
{
    protected T ComponentState;

    public void Awake()
    {
        ComponentState = GetComponent<T>();
        if (ComponentState == null)
        {
            ComponentState = GetComponentInParent<T>();
        }
    }
}
