using UnityEngine;

/// <summary>
/// A popup panel of the screen.
/// </summary>
public class Popup : MonoBehaviour
{
}
