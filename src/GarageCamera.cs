/*
 * Runs the garage camera, always looking at the car. By default it plays AnimTracks in a loop,
 * gliding from each track's x toward its y and fading a black overlay in before jumping to the
 * next. PauseAnim saves the spot and switches to gliding toward positions[currentCamPos]; reaching
 * index 2 hands the camera to a CameraController under camParents[0]. ResumeAnim glides back to
 * the saved spot before the loop continues, and ExitView_Button detaches it and disables the
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A camera move: x is where it starts, y where it heads.
/// </summary>
[System.Serializable]
public struct AnimTrack
{
    public Transform x;
    public Transform y;

    public AnimTrack(Transform _x, Transform _y)
    {
        this.x = _x;
        this.y = _y;
    }
}

public class GarageCamera : MonoBehaviour
{
    public Transform[] positions;
    public Transform car;
    public Transform animPivot;
    public Transform[] camParents;
    public AnimTrack[] animTracks;

    public float camMoveSpeed;
    public float animSpeed;
    public float resumeAnimSpeed;

    int currentCamPos = 0;

    int camMode = 0;

    public CameraController camControl;

    int currentAnim;

    bool isPaused;
    bool isResuming;
    
    public bool swipeCamReady;

    AnimTrack currentAnimTarget;

    Vector3 pausePos;

    Vector3 carViewPos;
    Quaternion carViewRot;

    public Image blackScreen;

    Color newColor;

    void Start()
    {
        currentAnim = 0;
        currentAnimTarget = animTracks[currentAnim];
        carViewPos = new Vector3(5, 0, 0);
        carViewRot = new Quaternion(0, -90, 0, 1);
    }

    
    public void LateUpdate()
    {
        // While the controller owns the camera, this script leaves it alone.
        if (swipeCamReady)
        {
            return;
        }
        if (isPaused)
        {
            MoveToPos();
            transform.LookAt(car);
        }
        else if (isResuming)
        {
            ContinueCurrentAnim();
            transform.LookAt(car);
        }
        else
        {
            AnimCam();
            transform.LookAt(car);
        }
    }

    public void NewPos(int i)
    {
        currentCamPos = i;
    }

    public void MoveToPos()
    {
        if(currentCamPos == 2)
        {
            // Lerping by a fraction never lands exactly, so the camera snaps once within 0.05 and
            // then hands over.
            if (Vector3.Distance(transform.position, positions[currentCamPos].position) <= 0.05f)
            {
                transform.position = positions[currentCamPos].position;
                swipeCamReady = true;
                SwipeCam();
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, positions[currentCamPos].position, camMoveSpeed * Time.deltaTime);
            }
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, positions[currentCamPos].position, camMoveSpeed * Time.deltaTime);
        }
    }

    public void SetNextAnim()
    {
        int next = currentAnim + 1;

        // Wraps to the first track: with three tracks, currentAnim 2 gives next 3, so next becomes
        // 0 and currentAnim -1, which the increment below makes 0.
        if (next >= animTracks.Length)
        {
            next = 0;
            currentAnim = -1;
        }

        currentAnimTarget = animTracks[next];
        transform.position = currentAnimTarget.x.position;

        currentAnim++;
        newColor = Color.black;
        newColor.a = 0;
        blackScreen.color = newColor;
    }
     
    public void AnimCam()
    {
        transform.position = Vector3.Lerp(transform.position, currentAnimTarget.y.position, animSpeed * Time.deltaTime);

        // Switching at under 1.0 resets the overlay, so the fade between 1.2 and 1.0 covers each
        // jump.
        if (Vector3.Distance(transform.position, currentAnimTarget.y.position) < 1.0f)
        {
            SetNextAnim();
        }

        if (Vector3.Distance(transform.position, currentAnimTarget.y.position) < 1.2f)
        {
            // Alpha closes a 10 times deltaTime share of its gap to opaque each frame.
            newColor.a = Mathf.Lerp(newColor.a, 1.0f, 10 * Time.deltaTime);
            blackScreen.color = newColor;
        }
    }

    public void ContinueCurrentAnim()
    {
        transform.position = Vector3.Lerp(transform.position, pausePos, resumeAnimSpeed * Time.deltaTime);     

        // Leaving resume mode within 0.5 returns control to AnimCam on the same track.
        if(Vector3.Distance(transform.position, pausePos) < 0.5f)
        {
            isResuming = false;
        }
    }

    public void PauseAnim()
    {
        pausePos = transform.position;
        isPaused = true;
        newColor = Color.black;
        newColor.a = 0;
        blackScreen.color = newColor;
    }

    public void ResumeAnim()
    {
        isPaused = false;
        isResuming = true;
    }

    public void SwipeCam()
    {
        transform.SetParent(camParents[0]);
        transform.position = camParents[0].position;
        transform.rotation = camParents[0].rotation;
        camControl.Enable();
    }

    public void ExitView_Button()
    {
        transform.SetParent(null);
        swipeCamReady = false;
        camControl.Disable();
    }

    public void ScreenGoBlack(float speed)
    {
        
    }

    public void ScreenGoWhite(float speed)
    {
        
    }
}
