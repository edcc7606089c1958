/*
 * Shows speed and RPM on the shared UI: speed as a three-digit label, an RPM needle rotated by a
 * curve from thousands of RPM to degrees, and a fill image following the same angle as a 0..1
 * fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedoMeterOutput : MonoBehaviour
{
    private Text carSpeed;
    private Transform speedometerHandle;
    public AnimationCurve RpmTo360Curve;
    public AnimationCurve RpmTo360Curve_b;
    private CarEngine car;
    public float rotation;
    public Vector3 up;
    public Vector3 view;
    private Image rpmColor;
    private Vector3 newRot;

    void Start()
    {
        car = GetComponent<CarEngine>();
        carSpeed = GlobalUI.Instance.carSpeed;
        speedometerHandle = GlobalUI.Instance.rpmHandle;
        rpmColor = GlobalUI.Instance.rpmColor;
        // Keys map 0 to 0 degrees and 7 (thousand RPM) to 180 degrees, added to any keys already
        // on the curve.
        RpmTo360Curve.AddKey(0, 0);
        RpmTo360Curve.AddKey(7, 180);

        RpmTo360Curve_b.AddKey(0, 0);
        RpmTo360Curve_b.AddKey(7, 0.65f);
    }

    void Update()
    {
        carSpeed.text = car.carSpeed.ToString("000");
        newRot.x = 0;
        newRot.y = 0;
        // RPM is divided by 1000 to match the curve's keys; the negative angle turns the needle
        // clockwise.
        newRot.z = -RpmTo360Curve.Evaluate(car.motorRpm / 1000);
        speedometerHandle.localRotation = Quaternion.Euler(newRot);
        // Dividing degrees by 180 gives a fill of 0..1; 3500 RPM with a straight curve gives about
        // 0.5.
        rpmColor.fillAmount = RpmTo360Curve.Evaluate(car.motorRpm / 1000) / 180;
    }
}
