/// <summary>
/// What a police driver does each frame.
/// </summary>
public enum AI_PoliceBehaviour
{
    CHASING,
    WANDERING,
    PARKING
}
