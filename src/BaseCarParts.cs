/*
 * Base class giving car parts overridable, empty Activate, Deactivate and Reactivate hooks.
 */
using UnityEngine;

public abstract class BaseCarParts : MonoBehaviour
{
    public virtual void Activate() { }
    public virtual void Deactivate() { }
    public virtual void Reactivate() { }
}
