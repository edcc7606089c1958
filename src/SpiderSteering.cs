/*
 * Makes the second axle steer only while left shift is held, by setting its steering flag in
 * CarEngine every frame.
 */
using UnityEngine;

public class SpiderSteering : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            GetComponent<CarEngine>().axleInfos[1].steering = true;
        }
        else
        {
            GetComponent<CarEngine>().axleInfos[1].steering = false;
        }
    }
}
