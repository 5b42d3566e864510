/*
 * Base MonoBehaviour for dialogs, giving overridable empty Start and OnDestroy hooks.
 */
using UnityEngine;

public class DialogBase : MonoBehaviour
{
    public virtual void Start() {}
    public virtual void OnDestroy() {}
}
