/*
 * Lets the player shift gears with keys: A shifts up and Z shifts down, and each shift writes the
 * new gear's torque and steering limit to the CarEngine on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManualGearBox : MonoBehaviour
{
   
    //Gear
    public int currentGear;
    public int[] gearTorques;
    public int[] steeringAngles;
    public Text gearText;
    // Start is called before the first frame update
    void Start()
    {
        currentGear = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            // The highest gear reachable is gearTorques.Length - 1; with five entries, A stops at
            // gear 4.
            if (currentGear < gearTorques.Length - 1)
            {
                currentGear++;
                GetComponent<CarEngine>().maxMotorTorque = gearTorques[currentGear-1];
                GetComponent<CarEngine>().maxSteeringAngle = steeringAngles[currentGear-1];
                
            }
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            if (currentGear > 1)
            {
                currentGear--;
                GetComponent<CarEngine>().maxMotorTorque = gearTorques[currentGear-1];
                GetComponent<CarEngine>().maxSteeringAngle = steeringAngles[currentGear-1];
                
            }
        }


       
    }
}
