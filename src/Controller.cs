using UnityEngine;

/// <summary>
/// The level's settings, on the object "controller".
/// </summary>
public class Controller : MonoBehaviour
{
    public bool level_with_sorting_hill;
}
