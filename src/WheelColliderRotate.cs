/*
 * Each physics step, copies a WheelCollider's world pose onto this wheel model, then adds the
 * collider object's local yaw.
 */
using UnityEngine;

public class WheelColliderRotate : MonoBehaviour
{
    public WheelCollider WheelCollider;
    private Vector3 _position;
    private Quaternion _quaternion;

    private void FixedUpdate()
    {
        WheelCollider.GetWorldPose(out _position, out _quaternion); 
        transform.position = _position; 
        transform.rotation = _quaternion;

        // Adding yaw after copying the pose makes the model follow the collider transform's turn
        // around its local y-axis.
        Vector3 euler = transform.localEulerAngles;
        euler.y += WheelCollider.transform.localEulerAngles.y;
        transform.localEulerAngles = euler;
    }
}
