/*
 * Shakes the object once on start for shakeTime seconds, then restores its local position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamShake : MonoBehaviour
{
    Transform thisTransform;

    public float shakeTime = 2;
    public float shakeAmount = 3;
    public float shakeSpeed = 2;
    void Start()
    {
        thisTransform = GetComponent<Transform>();
        StartCoroutine("Shake");
    }

    public IEnumerator Shake()
    {
        Vector3 originalPos = thisTransform.localPosition;

        float elapsedTime = 0;

        while (elapsedTime < shakeTime)
        {
            // Each frame picks a new random point within shakeAmount of the starting position and
            // moves a deltaTime times shakeSpeed fraction toward it, about 4% at 0.02 seconds and
            // speed 2.
            Vector3 randomPoint = originalPos + Random.insideUnitSphere * shakeAmount;
            thisTransform.localPosition = Vector3.Lerp(thisTransform.localPosition, randomPoint, Time.deltaTime * shakeSpeed);
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        thisTransform.localPosition = originalPos;
    }
}
