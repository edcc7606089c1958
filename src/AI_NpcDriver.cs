/*
 * Steers a traffic car toward targetNode every physics step and lets street nodes update it on
 * arrival. Reaching a node whose successor is final sets the brake and arms brakeAtNext; reaching
 * the next node then forces a full stop with steering off, and Wait restarts driving a second
 * later.
 */
using System.Collections;
using UnityEngine;

public class AI_NpcDriver : MonoBehaviour
{
    Transform thisTransform;
    public AI_CarEngine carEngine;
    public Transform targetNode;
    public float maxSteer = 50f;
    public bool brakeAtNext;
    public bool canSteer;

    void Start()
    {
        canSteer = true;
        thisTransform = GetComponent<Transform>();
        UpdateBehaviour(targetNode);
    }

    
    public void FixedUpdate()
    {
        if (canSteer)
        {
            carEngine.steerInput = GetSteering();
        }
    }

    public void UpdateBehaviour(Transform node)
    {
        if(brakeAtNext)
        {
            canSteer = false;
            brakeAtNext = false;
            carEngine.fullStop = true;
            carEngine.goInput = 0;
            StartCoroutine("Wait", 1f);
            return;
        }

        // Reads targetNode rather than the parameter; AI_StreetNode assigns targetNode before
        // calling, so both refer to the new node.
        if (targetNode.gameObject.GetComponent<AI_StreetNode>().isFinal)
        {
            brakeAtNext = true;
            carEngine.fullStop = false;
            carEngine.brakeInput = 1;
            carEngine.goInput = 0;
        }
        else
        {
            carEngine.fullStop = false;
            carEngine.goInput = 1;
            carEngine.brakeInput = 0;
        }
    }

    float GetSteering()
    {
        Vector3 dir = transform.InverseTransformPoint(new Vector3(targetNode.position.x,thisTransform.position.y, targetNode.position.z));
        // Sideways share of the direction times maxSteer: a node 45 degrees ahead-right gives
        // about 35 with the default 50.
        float newSteer = maxSteer * (dir.x / dir.magnitude);
        return newSteer;
    }

    IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        carEngine.goInput = 1;
        carEngine.brakeInput = 0;
        carEngine.fullStop = false;
        canSteer = true;
    }
}
