/*
 * Gives the player pitch and roll control of the car while airborne.
 */
using UnityEngine;

public class AirControl : MonoBehaviour
{

    public WheelCollider[] wheels;
    int wheelsInAirCount;
    public float ControlPower;
    public bool onAir;

    Rigidbody rigidBody;

    Vector3 torque;

    void FixedUpdate()
    {
        wheelsInAirCount = 0;
        onAir = false;

        for (int i = 0; i < 4; ++i)
        {
            if (!wheels[i].isGrounded)
            {
                wheelsInAirCount++;
            }
        }

        // Only the first four wheels are checked; torque applies only when all four are off the
        // ground and speed is under 15, with throttle pitching and steering rolling the car.
        if (wheelsInAirCount >= 4 && GetComponent<CarEngine>().carSpeed < 15)
        {
            AirControlOn();
            onAir = true;
        }
    }

    public void AirControlOn()
    {
        torque.x = GlobalInputs.go * ControlPower;
        torque.y = 0;
        torque.z = GlobalInputs.steering * ControlPower;

        GetComponent<Rigidbody>().AddRelativeTorque(torque, ForceMode.Force);
    }

}
