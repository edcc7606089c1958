/*
 * Drives a police car by writing throttle, steering, brake and reverse values into an AI_CarEngine
 * each frame. In CHASING mode it sends the current values, runs obstacle avoidance from three
 * sensor flags, then steers along a NavMesh path toward the player car, or straight at it when
 * close. WANDERING only sends values and holds full throttle unless avoiding. Sensor flags and the
 * braking-area flag are set from outside through trigger events, and the agent only plans paths,
 * so the engine's physics moves the car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;

public class AI_Driver : MonoBehaviour
{

    public GameLogic gameLogic;
    Transform thisTransform;
    public GameObject targetCar;
    Transform targetCarTransform;
    public AI_CarEngine carEngine;
    public AI_PoliceBehaviour behaviour;
    int wanderingCount;

    public Transform frontForwardSensor, frontForwardSensor_02, frontForwardSensor_03, frontRightSensor, frontLeftSensor, frontAngledRightSensor, frontAngledLeftSensor,
     rightSensor, leftSensor;

    private float goInput;
    private float steerInput;
    private float brakeInput;

    private bool gearOnCoolDown;
    private bool modeOnCoolDown;

    private bool reverseGear;

    private bool braking;

    private bool turboInput;

    private bool turboAttackReady;

    private int numOfSensorsTriggered;

    private bool avoidingObstacal;
    private bool chasing;
    private bool attacking;

    /// <summary>
    /// Tag of trigger volumes that make the car hold the brake while it is inside them.
    /// </summary>
    string brakingArea = "AI_BrakingArea";

    public NavMeshAgent agent;
    public Transform[] wanderingPos;
    public Transform[] parkingPos;

    NavMeshPath path;
    float timer;

    /// <summary>
    /// Two slots, so GetCornersNonAlloc stores at most the first two path corners; only index 0 is
    /// read.
    /// </summary>
    Vector3[] pathCorners = new Vector3[2];

    /// <summary>
    /// Grows by frame time while reverseGear is set; AvoidObstacles_Optimized returns to forward
    /// once it passes 2 seconds with the front sensor clear, then zeroes it.
    /// </summary>
    float reverseTimer;
    float changeModeTimer;

    /// <summary>
    /// Written by AI_Sensor components as tagged obstacles enter and leave them.
    /// </summary>
    public bool front_TriggerSensor, frontRight_TriggerSensor, frontLeft_TriggerSensor;

    Vector3 flatTarget;
    Vector3 localTarget;

    void Start()
    {
        targetCar = gameLogic.playerCar;
        thisTransform = GetComponent<Transform>();
        targetCarTransform = targetCar.GetComponent<Transform>();

        // With these off, the agent's path planning never moves or turns the transform itself.
        agent.updateRotation = false;
        agent.updatePosition = false;
        agent.updateUpAxis = false;
    }

    
    void Update()
    {
        if(behaviour == AI_PoliceBehaviour.CHASING)
        {
            // Input runs first, so the engine receives the values computed on the previous frame;
            // the calls after it prepare the next frame's values.
            Input();
            AvoidObstacles_Optimized();
            Chase();
        }
        else if(behaviour == AI_PoliceBehaviour.WANDERING)
        {
            Input();
            Wander();
        }
        else if(behaviour == AI_PoliceBehaviour.PARKING)
        {

        }
        if (reverseGear)
        {
            reverseTimer += Time.deltaTime;
        }
    }

    void Input()
    {
        carEngine.goInput = goInput;
        carEngine.steerInput = steerInput;
        carEngine.brakeInput = brakeInput;

        carEngine.reverseGear = reverseGear;
    }

    void Chase()
    {
        if (targetCar == null)
        {
            return;
        }

        agent.SetDestination(targetCarTransform.position);
        path = agent.path;

        path.GetCornersNonAlloc(pathCorners);


        if (avoidingObstacal)
        {
            chasing = false;
            attacking = false;
            return;
        }
        // Within 10 units Attack steers straight at the player rather than along the path.
        if (Vector3.Distance(targetCarTransform.position, thisTransform.position) < 10)
        {
            Attack();
            chasing = false;
        }
        else
        {
            chasing = true;
            attacking = false;
            
            // If the first stored corner is more than 50 units away, the destination becomes the
            // car's own position for this frame.
            if(Vector3.Distance(thisTransform.position, pathCorners[0]) > 50)
            {
                agent.SetDestination(thisTransform.position);
            }
            else
            {
                agent.SetDestination(targetCarTransform.position);
            }

            // Between 10 and 20 units, or inside a braking area, the car brakes: at 15 units
            // goInput is 0 and brakeInput 1, at 25 units with no braking area it is full throttle.
            if (Vector3.Distance(targetCarTransform.position, thisTransform.position) < 20 || braking)
            {
                goInput = 0;
                brakeInput = 1;
            }
            else
            {
                goInput = 1;
                brakeInput = 0;
            }
            steerInput = GetSteering(pathCorners[0]);
        }
    }

    void Attack()
    {
        attacking = true;

        // Beyond 5 units it pushes on unless a braking area holds it; at 5 or less it brakes.
        if (Vector3.Distance(targetCarTransform.position, thisTransform.position) > 5)
        {
            if(!braking)
            {
                goInput = 1;
                brakeInput = 0;
            }
        }
        else
        {
            goInput = 0;
            brakeInput = 1;
        }
        steerInput = GetSteering(targetCarTransform.position);
    }

    void Parked()
    {
        
    }

    void Wander()
    {

        if (avoidingObstacal)
        {
            return;
        }

        goInput = 1;
        brakeInput = 0;
    }

    void AvoidObstacles_Optimized()
    {
        // While modeOnCoolDown is set, sensors are ignored and the previous avoidance state
        // carries over; ModeOnCoolDown clears the flag after its delay.
        if (modeOnCoolDown)
        {
            return;
        }

        numOfSensorsTriggered = 0;

        // A blocked front sensor brakes and selects reverse; reverse stays on after the sensor
        // clears until reverseTimer passes 2 seconds.
        if (front_TriggerSensor)
        {
            brakeInput = 1;
            goInput = 0;
            reverseGear = true;

            numOfSensorsTriggered++;
        }
        else if (reverseTimer > 2)
        {
            reverseTimer = 0;

            brakeInput = 0;
            goInput = 1;
            reverseGear = false;
        }

        if (frontRight_TriggerSensor)
        {
            // Steers away from the hit side, -45 going forward and +45 in reverse, because a
            // reversing car swings its nose the opposite way to its steer.
            if (!reverseGear)
            {
                DesiredSteering(-45);
            }
            else
            {
                DesiredSteering(45);
            }            
            numOfSensorsTriggered++;

            avoidingObstacal = true;
            chasing = false;
            attacking = false;
            // Returning here skips the count check below, so the flags are set directly; the right
            // sensor wins when both sides fire.
            return;
        }
        else if (frontLeft_TriggerSensor)
        {
            if (!reverseGear)
            {
                DesiredSteering(45);
            }
            else
            {
                DesiredSteering(-45);
            }
            numOfSensorsTriggered++;

            avoidingObstacal = true;
            chasing = false;
            attacking = false;
            return;
        }

        // Reached only when neither side sensor fired, so a non-zero count means the front sensor
        // alone is blocked.
        if (numOfSensorsTriggered != 0)
        {
            avoidingObstacal = true;
            chasing = false;
            attacking = false;
        }
        else
        {
            avoidingObstacal = false;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Areas entered mid-avoidance do not set braking, while OnTriggerExit clears it
        // regardless.
        if (avoidingObstacal)
        {
            return;
        }

        if (col.CompareTag(brakingArea))
        {
            goInput = 0;
            brakeInput = 1;
            braking = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag(brakingArea))
        {
            braking = false;
            brakeInput = 0;
        }
    }

    /// <summary>
    /// Signed angle in degrees from v1 to v2 about axis n, between -180 and 180; forward to right
    /// about up gives 90 in Unity's left-handed axes.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(v1, v2)),
            Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    IEnumerator TurboAttack()
    {

        yield return new WaitForSeconds(20);
    }

    IEnumerator GearOnCoolDown(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        gearOnCoolDown = false;
    }

    IEnumerator ModeOnCoolDown(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        modeOnCoolDown = false;
    }

    void DesiredSteering(float newSteer)
    {
        // Moves 2% of the way per call, so avoidance turns build up gradually: from 0 toward -45
        // the first call gives -0.9.
        steerInput = Mathf.Lerp(steerInput, newSteer, 0.02f);
    }

    /// <summary>
    /// Flattens the point to the car's height and returns 65 times the sine of its local bearing:
    /// dead right gives 65, 45 degrees ahead-right about 46, straight ahead 0.
    /// </summary>
    float GetSteering(Vector3 point)
    {
        flatTarget.x = point.x;
        flatTarget.y = thisTransform.position.y;
        flatTarget.z = point.z;
        localTarget = thisTransform.InverseTransformPoint(flatTarget);
        return 65 * (localTarget.x / localTarget.magnitude);
    }
}
