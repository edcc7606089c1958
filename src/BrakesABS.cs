/*
 * Turns brake input into wheel brake torque and reverse drive every physics step. While
 * GlobalInputs.absBrakes is set, brake torque is picked from brakePowers by speed band; at 20 km/h
 * or less the car enters reverse gear and drives all wheels with reverseTorque instead. Releasing
 * the input leaves reverse and clears braking. The handbrake adds a fixed torque to the rear
 * wheels, and CalculateBraking writes the totals to the colliders, using AutoBrakingCurve for
 * wheels in the air. CarEngine reads onReverseGear to stop writing its own motor torque, and the
 * brake light reads currentBrakePower.
 */
using UnityEngine;

public class BrakesABS : MonoBehaviour
{
    //Braking
    public float[] brakePowers;
    
    /// <summary>
    /// Maps a wheel's rpm to brake torque for wheels that are not touching the ground.
    /// </summary>
    public AnimationCurve AutoBrakingCurve;
    /// <summary>
    /// 1 while the brake input is held, otherwise 0.
    /// </summary>
    public float currentBrakePower;
    public float reverseTorque;
    /// <summary>
    /// Once set, every speed band below is skipped, so the car stays in reverse until the brake
    /// input is released.
    /// </summary>
    public bool onReverseGear;
    private bool onReverseToggle;
    public WheelCollider[] frontWheels;
    public WheelCollider[] rearWheels;
    public float totalBraking;
    public float appliedBraking;
    public float autoBraking;
    public float handBraking;

    void FixedUpdate()
    {
        CalculateABS();
        CalculateHandBraking();
        CalculateBraking();
    }

    void CalculateABS()
    {
        if (GlobalInputs.absBrakes)
        {
            currentBrakePower = 1;
            // Bands are checked from fastest down, so brakePowers needs at least five entries.
            // Example: carSpeed 100 fails the 180 and 120 tests and takes brakePowers[2].
            if (GetComponent<CarEngine>().carSpeed > 180f && !onReverseGear)
            {
                appliedBraking = brakePowers[0];
            }   
            else if (GetComponent<CarEngine>().carSpeed > 120f && !onReverseGear)
            {
                appliedBraking = brakePowers[1];
            }
            else if (GetComponent<CarEngine>().carSpeed > 80f && !onReverseGear)
            {
                appliedBraking = brakePowers[2];
            }
            else if (GetComponent<CarEngine>().carSpeed > 50f && !onReverseGear)
            {
                appliedBraking = brakePowers[3];
            }
            else if (GetComponent<CarEngine>().carSpeed > 20f && !onReverseGear)
            {
                appliedBraking = brakePowers[4];
            }
            else
            {   
                
                //Reverse gear activation
                onReverseGear = true;
                if (!onReverseToggle)
                {
       
                    onReverseToggle = true;
                    
                }
                
                // Zero brake torque in reverse so the reverse motor torque can move the car
                // backwards.
                autoBraking = 0;
                appliedBraking = 0;
                
                foreach (WheelCollider wheel in frontWheels)
                {
                    // carSpeed is a magnitude, so once reversing reaches 40 km/h the wheels get no
                    // further reverse torque.
                    if (GetComponent<CarEngine>().carSpeed < 40f)
                    {
                        wheel.motorTorque = reverseTorque;
                    }
                    else
                    {
                        wheel.motorTorque = 0f;
                    }
                    
                    
                }

                foreach (WheelCollider wheel in rearWheels)
                {
                    if (GetComponent<CarEngine>().carSpeed < 40f)
                    {
                        wheel.motorTorque = reverseTorque;
                    }
                    else
                    {
                        wheel.motorTorque = 0f;
                    }
                    
                    
                }
            }
        }
        else
        {
            currentBrakePower = 0;
        }

        // Leaving reverse here lets CarEngine take back motor torque on its next Update.
        if (!GlobalInputs.absBrakes)
        {
            onReverseGear = false;
            appliedBraking = 0f;
        }
    }

    void CalculateAutoBraking()
    {
        
    }

    void CalculateHandBraking()
    {
        if (GlobalInputs.handbrakes)
        {
            // A fixed torque that CalculateBraking adds to the rear wheels only.
            handBraking = 50000;
        }
        else
        {
            handBraking = 0;
        }
        
    }

    void CalculateBraking()
    {
        foreach (WheelCollider wheel in frontWheels)
        {
            // Grounded wheels get the speed-band value; airborne wheels take their torque from
            // AutoBrakingCurve by rpm, whatever the brake input.
            if (wheel.isGrounded)
            {
                wheel.brakeTorque = appliedBraking;
            }
            else
            {
                wheel.brakeTorque = AutoBrakingCurve.Evaluate(wheel.rpm);
            }
        }

        foreach (WheelCollider wheel in rearWheels)
        {
            if (wheel.isGrounded)
            {
                // Rear wheels add handBraking on top, whether grounded or not.
                wheel.brakeTorque = appliedBraking + handBraking;
            }
            else
            {
                wheel.brakeTorque = AutoBrakingCurve.Evaluate(wheel.rpm) + handBraking;
            }
            
            
        }
    }
}
