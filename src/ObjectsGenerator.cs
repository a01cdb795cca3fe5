using UnityEngine;

/// <summary>
/// Holds the level's objects, on the object "objects".
/// </summary>
public class ObjectsGenerator : MonoBehaviour
{
    public MainTrain maintrain;

    void Awake()
    {
        maintrain = GameObject.Find("train").GetComponent<MainTrain>();
    }
}
