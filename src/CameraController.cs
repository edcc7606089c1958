using UnityEngine;

/// <summary>
/// Showroom swipe control on a pivot at the car. While enabled, a drag with mouse button 0 (a
/// finger on a phone) turns the pivot about the up axis, so the camera mounted on it orbits the car.
/// </summary>
public class CameraController : MonoBehaviour
{
    public float rotateSpeed;

    bool swipeEnabled;

    public void Enable()
    {
        swipeEnabled = true;
    }

    public void Disable()
    {
        swipeEnabled = false;
    }

    void Update()
    {
        if (swipeEnabled && Input.GetMouseButton(0))
        {
            transform.Rotate(Vector3.up, Input.GetAxis("Mouse X") * rotateSpeed);
        }
    }
}
