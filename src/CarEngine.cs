/*
 * Drives the car each frame. It computes speed in km/h from the Rigidbody and estimates engine RPM
 * from grounded wheel speeds through the gear and differential ratios. It reads torque for that
 * RPM from OptimalTorque, then applies it and steering to the wheel colliders in axleInfos and
 * moves the visible wheel meshes to match. The gear comes from AutomaticGearBox, which can cut
 * torque through TorqueReady, while BrakesABS takes over motor torque when onReverseGear is set.
 * motorRpm and carSpeed are published for the gearbox, sound and UI, and an optional assist adds
 * steering toward the velocity direction at speed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CarEngine : MonoBehaviour
{

    /// <summary>
    /// Its local position becomes the Rigidbody's centre of mass in Start, so it must be assigned.
    /// </summary>
    public Transform centerOfMass;
    
    /// <summary>
    /// Torque by engine RPM, read by GetMotorTorque.
    /// </summary>
    public AnimationCurve OptimalTorque;
    public AnimationCurve[] TorqueCurve;
    public AnimationCurve[] gearCurves;
    public AnimationCurve[] testGearCurve;
    /// <summary>
    /// Indexed by currentGear - 1 and multiplied by diffrentialRatio both to estimate RPM and to
    /// scale torque.
    /// </summary>
    public float[] gearRatios;
    public float diffrentialRatio;
    
    
    /// <summary>
    /// Smoothed engine RPM from GetMotorRPM; clamped to 0..8000 only while a wheel is counted as
    /// grounded.
    /// </summary>
    public float motorRpm;
    public float motorRpmRandom;
    public float motorPower;
    
    /// <summary>
    /// GetWheelRPM reads elements 0 and 1 directly, so at least two axles are required.
    /// </summary>
    public List<AxleInfo> axleInfos;
    public float maxMotorTorque;
    public float maxSteeringAngle;
    public float carSpeed;
    public float torqueMul;

    public bool enableSteeringAssist;
    /// <summary>
    /// When set, the visual wheel only takes the position and its first child takes the rotation.
    /// </summary>
    public bool isTwoPivots;
    
    public int currentGear;

    public bool onGround;
    
    //Mono cars
    public float motorRPM_damping;
    private float tempMotorTorque;
    /// <summary>
    /// Lerp state kept between frames so RPM changes smoothly.
    /// </summary>
    public float returnRpm;
    
    public void Start()
    {
        GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
    }
    
    
    
    // finds the corresponding visual wheel
    // correctly applies the transform
    public void ApplyLocalPositionToVisuals(WheelCollider collider)
    {
        // Colliders with no child are skipped; otherwise the first child is the visual wheel, and
        // it must itself have a child for the pole lookup.
        if (collider.transform.childCount == 0) {
            return;
        }

        Transform visualWheel = collider.transform.GetChild(0);

        Transform poleWheel = visualWheel.transform.GetChild(0);
        
        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);

        if (isTwoPivots)
        {
            //Position visual poles on different location
            visualWheel.transform.position = position;
        
            //Position visual poles rotation
            poleWheel.transform.rotation = rotation;
        }
        else
        {
            //Position visual poles on different location
            visualWheel.transform.position = position;
        
            //Position visual poles rotation
            visualWheel.transform.rotation = rotation;
        }
    }

    public void Update()
    {
        
        //Simple steering PD assist
        float steeringAssist;
        // Assist only above 80 km/h, and zeroed when travel is within 20 degrees of forward.
        // Example: 30 degrees gives 30 / 2.5 = 12 extra degrees; 50 degrees gives 20, clamped to
        // 15.
        if (carSpeed > 80f && enableSteeringAssist)
        {
            var velocityAngle = AngleSigned(transform.forward, GetComponent<Rigidbody>().velocity, transform.up);
            steeringAssist = Mathf.Clamp(velocityAngle / 2.5f, -15, 15);
            
            if (Mathf.Abs(velocityAngle) < 20)
            {
                steeringAssist = 0f;
            }
        }
        else
        {
            steeringAssist = 0f;
        }
        
        float motor = 0f;
        // maxSteeringAngle is the per-gear limit written by the gearbox, scaled by the -1..1
        // input.
        float steering = maxSteeringAngle * GlobalInputs.steering + steeringAssist;
        // m/s times 3.6 gives km/h, the unit every speed threshold in these scripts uses.
        carSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
        currentGear = GetComponent<AutomaticGearBox>().currentGear;
        float mph = carSpeed * .621f;
        
        motorRpm = GetMotorRPM();
        
        
        
        // Any non-zero go yields drive torque; without it the wheels get none.
        if (GlobalInputs.go != 0)
        {
            //Gets torque based on gear and speed
            
            motorPower = GetMotorTorque();
            motorRpmRandom = 0f;
        }
        else
        {
            motorPower = 0f;
            motorRpmRandom = UnityEngine.Random.Range(10, 100);
            //Idle RPM is 1000
            motorRpmRandom = 0f;
        }
        

        foreach (AxleInfo axleInfo in axleInfos)
        {
            if (axleInfo.steering)
            {
                axleInfo.leftWheel.steerAngle = steering;
                axleInfo.rightWheel.steerAngle = steering;
            }

            // While reversing, BrakesABS owns motor torque, so this step leaves it untouched.
            if (axleInfo.motor && !GetComponent<BrakesABS>().onReverseGear)
            {
                // Airborne driven wheels keep whatever torque they last had.
                if (axleInfo.leftWheel.isGrounded)
                {
                    axleInfo.leftWheel.motorTorque = motorPower * torqueMul;
                }
                    
                if (axleInfo.rightWheel.isGrounded)
                {
                    axleInfo.rightWheel.motorTorque =  motorPower * torqueMul;
                }

            }
            if(!axleInfo.motor && !GetComponent<BrakesABS>().onReverseGear)
            {
                axleInfo.leftWheel.motorTorque =  0f;
                axleInfo.rightWheel.motorTorque =  0f;
            }

            if (axleInfo.handbrake)
            {
                
            }


            ApplyLocalPositionToVisuals(axleInfo.leftWheel);
            ApplyLocalPositionToVisuals(axleInfo.rightWheel);
        }
    }
    
    private float GetMotorTorque()
    {
        currentGear = GetComponent<AutomaticGearBox>().currentGear;
        // Example: curve value 300 at the current RPM, gear ratio 3.0 and differential 3.5 give
        // 3150, before torqueMul.
        var carTorque = OptimalTorque.Evaluate(motorRpm) * (gearRatios[currentGear - 1] * diffrentialRatio);

        if (GetComponent<AutomaticGearBox>().TorqueReady)
        {
            return carTorque;
        }
        
        return 0f;

    }

    private float GetWheelRPM()
    {
        var valueToReturn = 0f;
        var numAddedWheels = 0;
        
        // Only grounded wheels spinning above 10 rpm count, so backward-turning wheels are left
        // out. Example: three counted wheels at 500, 520 and 510 average to 510.
        if (axleInfos[0].leftWheel.isGrounded && axleInfos[0].leftWheel.rpm > 10f)
        {
            numAddedWheels++;
            valueToReturn += axleInfos[0].leftWheel.rpm;
        }

        if (axleInfos[0].rightWheel.isGrounded && axleInfos[0].rightWheel.rpm > 10f)
        {
            numAddedWheels++;
            valueToReturn += axleInfos[0].rightWheel.rpm;
        }

        if (axleInfos[1].leftWheel.isGrounded && axleInfos[1].leftWheel.rpm > 10f)
        {
            numAddedWheels++;
            valueToReturn += axleInfos[1].leftWheel.rpm;
        }

        if (axleInfos[1].rightWheel.isGrounded && axleInfos[1].rightWheel.rpm > 10f)
        {
            numAddedWheels++;
            valueToReturn += axleInfos[1].rightWheel.rpm;
        }

        if (numAddedWheels > 0)
        {
            valueToReturn /= numAddedWheels;
            // True when at least one wheel was counted; GetMotorRPM uses it to choose between
            // tracking wheel speed and falling back to idle.
            onGround = true;
        }
        else
        {
            onGround = false;
        }

        return valueToReturn;
    }
    
    
    private float GetMotorRPM()
    {
        
        float wheelRpm = GetWheelRPM();
        float idleRpm = 1000f; //Default Idle RPM
        
        
        // Example: wheel rpm 200, gear ratio 3 and differential 3.5 give a target of 1000 + 2100 =
        // 3100.
        float combinedRpm = idleRpm + (Mathf.Abs(wheelRpm) * gearRatios[currentGear - 1] * diffrentialRatio);
        if (onGround)
        {
            // Moves a fraction motorRPM_damping * deltaTime of the gap each frame; the clamp
            // applies to the returned value, not the stored returnRpm.
            returnRpm = Mathf.Lerp(returnRpm, combinedRpm, motorRPM_damping * Time.deltaTime);
            return Mathf.Clamp(returnRpm, 0, 8000f);
            
        }
        else
        {
            // In the air RPM eases slowly toward idle and is returned unclamped.
            returnRpm = Mathf.Lerp(returnRpm, idleRpm, 0.5f * Time.deltaTime);
            return returnRpm;
        }
    }
    
    //Used for steering assist
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) {
        // Signed angle in degrees from v1 to v2 around axis n: atan2 of the cross product
        // projected on n against the dot product, giving -180..180.
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }
}
