/*
 * Holds references to an object's body, collider, renderers and attack-reaction components, with
 * no behavior of its own.
 */
using UnityEngine;

public class Grabbable : MonoBehaviour {

    public Rigidbody rigidbody_;
    public Collider collider_;
    public ReactToAttack reactToAttack;
    public AdjustPositionWithXRotation adjustPosition;
    public Transform skeletonTransform;
    public Renderer[] renderers;
    public ApplyForceOnAttacked applyForce;
    public Attack projectedAttack;

}
