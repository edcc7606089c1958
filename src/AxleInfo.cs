/*
 * Inspector settings for one axle's two wheels and their roles.
 */
using UnityEngine;

[System.Serializable]
public class AxleInfo
{
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public bool motor;
    public bool steering;
    public bool handbrake;
}
