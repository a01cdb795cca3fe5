using UnityEngine;

/// <summary>
/// Shows that the target wagons are all there.
/// </summary>
public class Target_wagons_indicator_full : MonoBehaviour
{
    public void Hide_wagons_indicator_full_at_Start()
    {
        gameObject.SetActive(false);
    }
}
