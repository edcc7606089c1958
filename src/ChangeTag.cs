/*
 * Tags this object and its direct children AI_Obstacle on start, so AI_Sensor triggers react to
 * them.
 */
using UnityEngine;

public class ChangeTag : MonoBehaviour
{
    void Start()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.tag = "AI_Obstacle";
        }
        gameObject.tag = "AI_Obstacle";
    }

    
    void Update()
    {
        
    }
}
