using UnityEngine;

/// <summary>
/// Holds the player's car, which the police chase.
/// </summary>
public class GameLogic : MonoBehaviour
{
    public GameObject playerCar;
}
