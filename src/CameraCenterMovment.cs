/*
 * Keeps a pivot height units above the car, moving at most moveSpeed per physics step, and yaws it
 * toward the car's direction of travel faster as speed rises.
 */
using UnityEngine;

public class CameraCenterMovment : MonoBehaviour
{
    public Transform car;
    public float height;
    public float moveSpeed;
    public float moveDampSpeed;
    public float rotateSpeed;

    void Start()
    {
        
    }

    void FixedUpdate()
    {
        float speed = car.GetComponent<CarEngine>().carSpeed;

        Vector3 pos = new Vector3(car.position.x, car.position.y + height, car.position.z);

        transform.position = Vector3.MoveTowards(transform.position, pos, moveSpeed);

        float angle = AngleSigned(car.GetComponent<Rigidbody>().velocity, transform.forward, Vector3.up);

        rotateSpeed = speed / 2;

        // Turns only past a 5 degree gap; at speed 40 and a 30 degree gap it rotates 20 times
        // -0.03, or -0.6 degrees per step, back toward the velocity.
        if(Mathf.Abs(angle) > 5)
        {
            transform.Rotate(Vector3.up, rotateSpeed * (angle / -1000));
        }
    }

    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(v1, v2)),
            Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }
}
