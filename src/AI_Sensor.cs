using UnityEngine;

/// <summary>
/// Relays hits on AI_Obstacle colliders to the driver. sensorId 0 is front, 1 is front right, and
/// any other value is front left. A flag clears once the last obstacle inside has left.
/// </summary>
public class AI_Sensor : MonoBehaviour
{
    public AI_Driver driver;
    public int sensorId;
    string avoidingTag = "AI_Obstacle";
    int obstaclesInside;


    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(avoidingTag))
        {
            obstaclesInside++;
            if(sensorId == 0)
            {
                driver.front_TriggerSensor = true;
            }
            else if(sensorId == 1)
            {
                driver.frontRight_TriggerSensor = true;
            }
            else
            {
                driver.frontLeft_TriggerSensor = true;
            }
        }   
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(avoidingTag) && --obstaclesInside == 0)
        {
            if (sensorId == 0)
            {
                driver.front_TriggerSensor = false;
            }
            else if (sensorId == 1)
            {
                driver.frontRight_TriggerSensor = false;
            }
            else
            {
                driver.frontLeft_TriggerSensor = false;
            }
        }
    }
}
