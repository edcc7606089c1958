using UnityEngine;

public class EngineSound : MonoBehaviour
{
    public CarEngine carEngine;

    public AutomaticGearBox gearBox;

    public AnimationCurve curve;
    
    public float minRPM;
    public float maxRPM;

    public float minPitch;
    public float maxPitch;
    


    // Start is called before the first frame update
    void Start()
    {
        
        // The curve maps rpm to pitch between the two set points; keys added in the Inspector stay
        // too.
        curve.AddKey(minRPM, minPitch);
        curve.AddKey(maxRPM, maxPitch);
    }

    // Update is called once per frame
    void Update()
    {
        var newPitch = curve.Evaluate(carEngine.motorRpm);
        
        GetComponent<AudioSource>().pitch = newPitch;
    }
}
