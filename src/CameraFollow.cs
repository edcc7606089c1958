/*
 * Places the camera at the target's local position plus fixed offsets each physics step, without
 * changing its rotation.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Transform lookAtTarget;
    public WheelCollider col;

    public float xOffset;
    public float yOffset;
    public float zOffset;


    void Start()
    {      
    }

    void FixedUpdate()
    {
        transform.position = new Vector3(target.localPosition.x + xOffset, target.localPosition.y + yOffset, target.localPosition.z + zOffset);
    }

}
