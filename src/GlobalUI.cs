using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the HUD. Awake makes it the Instance, so the car's scripts find it in their Start.
/// </summary>
public class GlobalUI : MonoBehaviour
{
    public static GlobalUI Instance;

    public Text gearText;
    public Text carSpeed;
    public Transform rpmHandle;
    public Image rpmColor;

    void Awake()
    {
        Instance = this;
    }
}
