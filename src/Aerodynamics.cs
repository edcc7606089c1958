/*
 * Applies quadratic air drag opposite the rigidbody's velocity each physics step, using the
 * engine's reported speed.
 */
using UnityEngine;

public class Aerodynamics : MonoBehaviour
{
    public float carFrontalArea;
    public float dragCoefficient;
    public float fluidDensity;

    public float dragForce;

    void Start()
    {
        carFrontalArea = 2.5f;
        dragCoefficient = 0.33f;
        fluidDensity = 1.2f;
    }

    void FixedUpdate()
    {
        ApplyDragForce();
    }

    void ApplyDragForce()
    {
        float speed = GetComponent<CarEngine>().carSpeed;

        // 0.5 times coefficient, air density, frontal area and speed squared; at speed 20 with the
        // Start values this gives 0.495 times 400, or 198.
        dragForce = 0.5f * dragCoefficient * fluidDensity * carFrontalArea * speed * speed;
        // Normalizing a zero velocity yields a zero vector, so a stationary car gets no force.
        Vector3 reverseForce = Vector3.Normalize(GetComponent<Rigidbody>().velocity);

        reverseForce *= dragForce;

        GetComponent<Rigidbody>().AddForce(-reverseForce, ForceMode.Force);

        Debug.DrawRay(GetComponent<Transform>().position, -reverseForce);

    }
}
