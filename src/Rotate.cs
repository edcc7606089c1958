/*
 * Spins the object about its own up axis at rotateSpeed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float rotateSpeed;
    void Update()
    {
        transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
    }
}
