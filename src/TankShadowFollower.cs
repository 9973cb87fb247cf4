/*
 * Keeps this object's rotation at the parent's forward flattened to horizontal with world up, so
 * it turns with the tank but never tilts.
 */
using UnityEngine;

public class TankShadowFollower : MonoBehaviour {
    Transform myTransform;
    Transform targetTransform;
    Vector3 upVector;

    void Start() {
        myTransform = transform;
        targetTransform = myTransform.parent;
        upVector = Vector3.up;
    }

    void Update() {
        Vector3 forward = targetTransform.forward;
        forward.y = 0;
        myTransform.rotation = Quaternion.LookRotation(forward, upVector);
    }
}
