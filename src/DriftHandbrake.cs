/*
 * Lowers sideways grip while the handbrake is held so the car can drift. Each frame it measures
 * speed and picks slow, medium or high drift stiffness for front and rear by speed band. When the
 * handbrake is off, or speed is 20 km/h or less, it eases stiffness back toward the defaults
 * instead. It then rebuilds the sideways friction of the first two front and rear wheels. Each
 * wheel's stiffness is the drift value plus a penalty for the surface tag under it plus
 * speedFriction and defaultFriction.
 */
using UnityEngine;

public class DriftHandbrake : MonoBehaviour
{
    public WheelCollider[] rearWheels;
    public WheelCollider[] frontWheels;
    
    //Handbrake Drift
    public float rearSlowDriftStiffness;
    public float frontSlowDriftStiffness;
    public float forwardSlowDriftStiffness;
    public float rearMedDriftStiffness;
    public float frontMedDriftStiffness;
    public float forwardMedDriftStiffness;
    public float rearHighDriftStiffness;
    public float frontHighDriftStiffness;
    public float forwardHighDriftStiffness;
    /// <summary>
    /// Current stiffness: jumps straight to drift values and lerps back to the defaults.
    /// </summary>
    public float rearStiffness = 2.8f;
    public float frontStiffness = 2.8f;
    public float forwardStiffness = 2.8f;
    private float carSpeed;
    
    private WheelHit hit;

    /// <summary>
    /// Copy of frontStiffness that UpdateWheelsFriction adds into the wheel curve.
    /// </summary>
    public float frontDriftFriction;
    public float rearDriftFriction;
    public float forwardDriftFriction;
    public float groundFriction;
    public float speedFriction;
    public float defaultFriction;
    public float defaultFrontStiffness = 2.8f;
    public float defaultRearStiffness = 2.8f;
    public float defaultForwardStiffness = 2.8f;
    
    //Burn Out
    public float burnOutFriction;
    /// <summary>
    /// Set while up arrow and space are both held below 5 km/h.
    /// </summary>
    public bool burnOutMode;

    public float dampingValue;
    /// <summary>
    /// Per-second rate of the lerp back to default stiffness.
    /// </summary>
    public float removeDampingValue;

    /// <summary>
    /// WheelFrictionCurve is a struct, so edits only reach a wheel when the curve is assigned back
    /// to sidewaysFriction.
    /// </summary>
    WheelFrictionCurve rearDriftWheelCurve = new WheelFrictionCurve();
    WheelFrictionCurve frontDriftWheelCurve = new WheelFrictionCurve();

    private string grass = "grass";
    private string ice = "ice";
    
    void Start()
    {
        // Copies the first wheels' curve shape so later edits change stiffness only; each array
        // needs at least one wheel here.
        rearDriftWheelCurve = rearWheels[0].sidewaysFriction;
        frontDriftWheelCurve = frontWheels[0].sidewaysFriction;
    }

    // Update is called once per frame
    void Update()
    {
        carSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
        DriftInput();
        UpdateWheelsFriction();

    }

    public void DriftInput()
    {

        if (GlobalInputs.handbrakes)
        {
            

            // Example: 100 km/h skips the high band and takes the medium one.
            if (carSpeed > 120)
            {
                HighSpeedDrift();
            }
            else if (carSpeed > 80)
            {
                MediumSpeedDrift();
            }
            else if (carSpeed > 20)
            {
                SlowSpeedDrift();
            }
            else
            {
                // At 20 km/h or less the handbrake alone does not loosen grip.
                RemoveDriftEffect();
            }


        }

        if (!GlobalInputs.handbrakes)
        {
            RemoveDriftEffect();
        }
    }

    /// <summary>
    /// Enters burn-out only below 5 km/h with both keys held, and leaves as soon as either key is
    /// released or speed reaches 5.
    /// </summary>
    public void CheckForBurnOut()
    {
        if (!burnOutMode)
        {
            if (Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.Space) && carSpeed < 5f)
            {
                burnOutMode = true;
                burnOutFriction = -2.5f;
            }
        }
        else
        {
            if (!Input.GetKey(KeyCode.UpArrow) || !Input.GetKey(KeyCode.Space) || carSpeed >= 5f)
            {
                burnOutMode = false;
                burnOutFriction = 0;
            }
        }
    }

    public void UpdateWheelsFriction()
    {
        // Exactly two wheels per array are updated, so each array must hold at least two.
        for (int i = 0; i < 2; i++)
        {
            // Example: rear drift 1.2, on grass -0.8, speedFriction and defaultFriction 0 give a
            // stiffness of 0.4.
            rearDriftWheelCurve.stiffness = rearDriftFriction + UpdateGroundFriction(rearWheels[i]) + speedFriction + defaultFriction;
            rearWheels[i].sidewaysFriction = rearDriftWheelCurve;

            frontDriftWheelCurve.stiffness = frontDriftFriction + UpdateGroundFriction(frontWheels[i]) + speedFriction + defaultFriction;
            frontWheels[i].sidewaysFriction = frontDriftWheelCurve;
        }

    }

    /// <summary>
    /// Surface penalty from the ground collider's tag: ice -1.8, grass -0.8, anything else or no
    /// ground 0.
    /// </summary>
    public float UpdateGroundFriction(WheelCollider col)
    {
        if (col.isGrounded)
        {
            
            col.GetGroundHit(out hit);
            if (hit.collider.CompareTag(ice))
            {
                return -1.8f;
            }
            else if (hit.collider.CompareTag(grass))
            {
                return -.8f;
            }
            else return 0;

        }

        else return 0;

    }

    /// <summary>
    /// Drift values are set at once; only the return to defaults is smoothed.
    /// </summary>
    public void SlowSpeedDrift()
    {
     
        
        rearStiffness = rearSlowDriftStiffness;
        rearDriftFriction = rearStiffness;

        frontStiffness = frontSlowDriftStiffness;
        frontDriftFriction = frontStiffness;

        

    }

    public void MediumSpeedDrift()
    {
       
        
        rearStiffness = rearMedDriftStiffness;
        rearDriftFriction = rearStiffness;

        frontStiffness = frontMedDriftStiffness;
        frontDriftFriction = frontStiffness;

        
    }

    public void HighSpeedDrift()
    {
      
        rearStiffness = rearHighDriftStiffness;
        rearDriftFriction = rearStiffness;

        frontStiffness = frontHighDriftStiffness;
        frontDriftFriction = frontStiffness;

        
    }

    public void RemoveDriftEffect()
    {
        // Each frame closes a fraction removeDampingValue * deltaTime of the gap. Example: 1.0
        // toward 2.8 at rate 2 with deltaTime 0.02 becomes 1.072.
        rearStiffness = Mathf.Lerp(rearStiffness, defaultRearStiffness, removeDampingValue * Time.deltaTime);
        rearDriftFriction = rearStiffness;


        frontStiffness = Mathf.Lerp(frontStiffness, defaultFrontStiffness, removeDampingValue * Time.deltaTime);
        frontDriftFriction = frontStiffness;
    }
}
