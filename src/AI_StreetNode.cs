/*
 * Hands an AI_Npc-tagged car entering this trigger the nextNode as its target, then has it
 * re-check whether to brake.
 */
using UnityEngine;

public class AI_StreetNode : MonoBehaviour
{

    public Transform nextNode;
    public Transform[] nextStreets;

    public bool isFinal;

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "AI_Npc")
        {
            other.gameObject.GetComponent<AI_NpcDriver>().targetNode = nextNode;
            other.gameObject.GetComponent<AI_NpcDriver>().UpdateBehaviour(nextNode);
        }
    }
}
