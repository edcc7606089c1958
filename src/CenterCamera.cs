/*
 * Places the camera at the target's local position plus offsets and each physics step rotates it a
 * fixed rotationSpeed fraction toward the target's rotation.
 */
using UnityEngine;

public class CenterCamera : MonoBehaviour
{
    public Transform target;
    public Transform lookAtTarget;
    public WheelCollider col;

    public float xOffset;
    public float yOffset;
    public float zOffset;
    public float rotationSpeed;

    void Start()
    {
    }

    void FixedUpdate()
    {
        transform.position = new Vector3(target.localPosition.x + xOffset, target.localPosition.y + yOffset, target.localPosition.z + zOffset);
        transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, rotationSpeed);
    }
}
