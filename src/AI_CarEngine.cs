using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AI cars' engine. The drivers write their inputs here, and each physics step turns them
/// into wheel commands.
/// </summary>
public class AI_CarEngine : MonoBehaviour
{
    public List<AxleInfo> axleInfos;
    public float maxMotorTorque;
    public float maxBrakeTorque;

    public float goInput;
    public float steerInput;
    public float brakeInput;
    public bool reverseGear;
    public bool fullStop;

    void FixedUpdate()
    {
        float motor = goInput * maxMotorTorque;
        if (reverseGear)
        {
            motor = -motor;
        }

        foreach (AxleInfo axleInfo in axleInfos)
        {
            if (axleInfo.steering)
            {
                axleInfo.leftWheel.steerAngle = steerInput;
                axleInfo.rightWheel.steerAngle = steerInput;
            }

            if (axleInfo.motor)
            {
                // A full stop holds the car whatever the driver's throttle says.
                axleInfo.leftWheel.motorTorque = fullStop ? 0 : motor;
                axleInfo.rightWheel.motorTorque = fullStop ? 0 : motor;
            }

            float brake = brakeInput * maxBrakeTorque;
            if (fullStop && axleInfo.handbrake)
            {
                brake = maxBrakeTorque;
            }
            axleInfo.leftWheel.brakeTorque = brake;
            axleInfo.rightWheel.brakeTorque = brake;
        }
    }
}
