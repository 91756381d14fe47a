using UnityEngine;

/// <summary>
/// The new-player guide of a screen.
/// </summary>
public class StateGuide : MonoBehaviour
{
}
