using UnityEngine;

/// <summary>
/// The sorting hill's braker, on the object "braker". BR is the one in the scene.
/// </summary>
public class braker : MonoBehaviour
{
    public static braker BR;
    // The track point where the braker stands.
    public int point_for_target;

    void Awake()
    {
        BR = this;
    }
}
