using UnityEngine;

/// <summary>
/// Marks a point of the track; its child's renderer is tinted by PathAnalizer.
/// </summary>
public class path_highlight : MonoBehaviour
{
}
