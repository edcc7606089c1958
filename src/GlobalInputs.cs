/*
 * Holds driving input in static fields that the car scripts read directly, so every car shares one
 * input state. With mobileInput off, Update polls the keyboard each frame for throttle, brake,
 * steering, turbo and handbrake. With mobileInput on, UI button callbacks set the same fields and
 * Update only eases steering toward the held direction.
 */
using UnityEngine;

public class GlobalInputs : MonoBehaviour
{

    public static float go;
    public static bool absBrakes;
    public static bool going;
    public static float steering;
    public bool mobileInput;
    
    public static bool turbo;
    public static bool handbrakes;

    private bool mobileInputRight;
    private bool mobileInputLeft;

    // Update is called once per frame
    public void Update()
    {
        if (!mobileInput) 
        {
            // Up arrow wins when both arrows are held; down arrow sets the brake flag that
            // BrakesABS reads.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                go = 1;
                absBrakes = false;
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                go = 0;

                absBrakes = true;

            }
            else
            {
                go = 0;
                absBrakes = false;
            }

            // Unity's Horizontal axis, -1..1, used directly as the steering fraction.
            steering = Input.GetAxis("Horizontal");
            
            if(Input.GetKey(KeyCode.LeftShift))
            {
                turbo = true;
            }
            else
            {
                turbo = false;
            }
            
            if (Input.GetKey(KeyCode.Space))
            {
                handbrakes = true;
            }

            if (!Input.GetKey(KeyCode.Space))
            {
                handbrakes = false;
            }
        }

        else
        {
            
            // Right takes priority over left; the 5 * deltaTime lerp makes steering approach the
            // target gradually rather than jump.
            if (mobileInputRight)
            {
                steering = Mathf.Lerp(steering, 1, 5 * Time.deltaTime);
            }
            else if (mobileInputLeft)
            {
                steering = Mathf.Lerp(steering, -1, 5 * Time.deltaTime);
            }
            else
            {
                steering = Mathf.Lerp(steering, 0, 5 * Time.deltaTime);
            }
        }
    }

    public void go_Button()
    {
        go = 1;
        going = true;
    }
    
    /// <summary>
    /// Mobile mode never clears absBrakes in Update, so braking stays on until noAbs_Button is
    /// called.
    /// </summary>
    public void Stop_Button()
    {
        go = 0;
        going = true;
        absBrakes = true;
    }

    public void NoGoInput_Button()
    {
        go = 0;
        going = false;
    }

    public void noAbs_Button()
    {
        absBrakes = false;

    }
    
    public void Right_Button()
    {
        mobileInputRight = true;

    }

    public void Left_Button()
    {
        mobileInputLeft = true;

    }


    public void NoSteeringInput_Button()
    {
        mobileInputRight = false;
        mobileInputLeft = false;
    }

    public void HandBrake_Button()
    {
        handbrakes = true;
    }


    public void NoHandBrake_Button()
    {
        handbrakes = false;
    }


    public void Turbo_On_Button()
    {
        turbo = true;
    }

    public void Turbo_Off_Button()
    {
        turbo = false;
    }
    

}
