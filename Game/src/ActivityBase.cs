/*
 * Abstract base for activity behaviours that expose a hide time and destroy themselves.
 */
using UnityEngine;

public abstract class ActivityBase : MonoBehaviour
{
    public abstract float hideTime { get; }

    public abstract void DestroyGameObject();   
}
