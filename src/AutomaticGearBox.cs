/*
 * Runs an automatic gearbox for the car driven by the CarEngine on the same object. Each physics
 * step it reads the car's speed and shifts up when engine RPM reaches 7000 and speed has reached
 * the current gear's threshold. It shifts down when RPM falls to the current gear's down-shift
 * value in gearShiftRPM. A shift updates the engine's steering limit, the shared gear label,
 * exhaust particles and sound, and blocks further shifts for 0.2 seconds. TorqueReady, recomputed
 * after each shift check, lets CarEngine cut drive torque during that lag or a red-line pulse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AutomaticGearBox : MonoBehaviour
{
   
	/// <summary>
	/// 1-based gear number, set to 1 in Start and read by CarEngine every frame to pick a gear
	/// ratio, so per-gear arrays are indexed with currentGear - 1.
	/// </summary>
	public int currentGear;
	
	public int[] gearTorques;
	
	/// <summary>
	/// Per-gear speed in km/h that must be reached before shifting up out of that gear; index 0
	/// belongs to first gear.
	/// </summary>
	public int[] gearSpeeds;

    /// <summary>
    /// Maximum steering angle written to CarEngine for each gear when that gear is entered.
    /// </summary>
    public int[] steeringAngles;
	
	
	public int[] gearShiftUpRPM;
	
	
	public int[] gearShiftDownRPM;

    /// <summary>
    /// Per-gear RPM pair: x is the up-shift RPM checked by ShiftByRpmLimit, y is the down-shift RPM
    /// checked by both RPM-based shift methods.
    /// </summary>
    public Vector2[] gearShiftRPM;
	
	
	
	//Gears
	private Text gearText;
	
	//Shifting PS
	public ParticleSystem[] shiftExhausts;
	
	private float carSpeed;
	public bool isRedLine;
	public bool onCoolDown;
    /// <summary>
    /// True for 0.2 s after a shift; blocks another shift and makes TorqueReady false meanwhile.
    /// </summary>
    public bool shiftLag;
    public bool TorqueReady;
    
    public AudioSource shiftSound;
	
	void Start()
    {
	    // The label comes from the GlobalUI singleton, so its Instance must be set before this
	    // Start runs.
	    gearText = GlobalUI.Instance.gearText;
        currentGear = 1;
    }
	
	void FixedUpdate()
    {
       carSpeed = GetComponent<CarEngine>().carSpeed;
       // Shifting runs before the torque check so a shift made in this step already cuts torque in
       // the same step.
       ShiftByRedLine();
       CheckTorqueReady();
    }

    void ShiftBySpeedLimit()
    {
        // Walks the gears from the lowest and takes the first whose speed threshold is above
        // carSpeed. Example: gearSpeeds {30, 60, 90}, carSpeed 45 gives i = 1, so gear 2.
        for (int i = 0; i < gearTorques.Length - 1; i++)
        {
            if (carSpeed < gearSpeeds[i])
            {
                int oldGear = currentGear;
                currentGear = i + 1;
                if (currentGear != oldGear)
                {
                    shiftExhaust();
                }

                GetComponent<CarEngine>().maxMotorTorque = gearTorques[currentGear - 1];
                GetComponent<CarEngine>().maxSteeringAngle = steeringAngles[currentGear - 1];
                gearText.text = currentGear.ToString();
                break;
            }
            
        }
    }

    void ShiftByRpmLimit()
    {
        if (GetComponent<CarEngine>().motorRpm >= gearShiftRPM[currentGear - 1].x)
        {
            // Six gears are the hard upper bound; in sixth gear, or below the gear's speed
            // threshold, the step flags red-line instead of shifting.
            if (currentGear < 6 && carSpeed >= gearSpeeds[currentGear - 1])
            {
                currentGear++;
                shiftExhaust();
                GetComponent<CarEngine>().maxSteeringAngle = steeringAngles[currentGear - 1];
                gearText.text = currentGear.ToString();
            }
            else
            {
                isRedLine = true;
                // Coroutines are started by name; each step spent over the limit restarts the
                // short red-line pulse.
                StartCoroutine("RedLine");
            }

        }

        if (GetComponent<CarEngine>().motorRpm <= gearShiftRPM[currentGear - 1].y)
        {
            if (currentGear > 1)
            {
                currentGear--;
                shiftExhaust();
                GetComponent<CarEngine>().maxSteeringAngle = steeringAngles[currentGear - 1];
                gearText.text = currentGear.ToString();
            }
        }
    }
    
    void ShiftByRedLine()
    {
        if (GetComponent<CarEngine>().motorRpm >= 7000)
        {
            // Example: gear 2, gearSpeeds[1] = 60, RPM 7100 and speed 65 shift into gear 3; at
            // speed 55 the red-line pulse fires instead.
            if (currentGear < 6 && carSpeed >= gearSpeeds[currentGear - 1] && !shiftLag)
            {
                currentGear++;
                shiftExhaust();
                GetComponent<CarEngine>().maxSteeringAngle = steeringAngles[currentGear - 1];
                gearText.text = currentGear.ToString();
                onCoolDown = true;
                shiftLag = true;
                StartCoroutine("ShiftCoolDown");
                StartCoroutine("ShiftLag");
            }
            else
            {
                isRedLine = true;
                StartCoroutine("RedLine");
            }

        }

        // Reads the y value of the gear now selected; right after an up-shift the down-shift is
        // still blocked because shiftLag was just set.
        if (GetComponent<CarEngine>().motorRpm <= gearShiftRPM[currentGear - 1].y)
        {
            if (currentGear > 1  && !shiftLag)
            {
                currentGear--;
                shiftExhaust();
                GetComponent<CarEngine>().maxSteeringAngle = steeringAngles[currentGear - 1];
                gearText.text = currentGear.ToString();
                onCoolDown = true;
                shiftLag = true;
                StartCoroutine("ShiftCoolDown");
                StartCoroutine("ShiftLag");
                
            }
        }
    }

    //Required for redline limit
    public IEnumerator RedLine()
    {
        // While isRedLine is true TorqueReady is false, so CarEngine applies no drive torque for
        // this 0.02 s and RPM is held near the limit.
        yield return new WaitForSeconds(0.02f);
        isRedLine = false;
    }
    
    public IEnumerator ShiftCoolDown()
    {
        yield return new WaitForSeconds(0.5f);
        onCoolDown = false;
    }
    
    public IEnumerator ShiftLag()
    {
        yield return new WaitForSeconds(0.2f);
        shiftLag = false;
    }

    public void CheckTorqueReady()
    {
        if (!shiftLag && !isRedLine)
        {
            TorqueReady = true;
        }
        else
        {
            TorqueReady = false;
        }
    }

    /// <summary>
    /// Plays every exhaust particle system and the shift sound; with an empty array neither plays.
    /// </summary>
    public void shiftExhaust()
    {
        foreach (var shiftExhaust in shiftExhausts)
        {
            shiftExhaust.Play();
            shiftSound.Play();
        }
    }
}
