/*
 * Reacts to AI_Police-tagged colliders entering this trigger by taking their game object.
 */
using UnityEngine;

public class AI_WanderPos : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "AI_Police")
        {
            GameObject targetCar = other.gameObject;
        }
    }
}
