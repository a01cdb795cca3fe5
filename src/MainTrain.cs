using UnityEngine;

/// <summary>
/// The player's train, on the object "train".
/// </summary>
public class MainTrain : MonoBehaviour
{
    public bool reversed;
    // The wagons from the train's front.
    public Transform[] wagon = new Transform[0];
    public FreeTrain freetrainMirror = new FreeTrain();

    // The index of the wagon at the front in the train's present direction, -1 with no wagon.
    public int GetFirstMainTrainWagon()
    {
        if (wagon.Length == 0)
            return -1;
        return reversed ? wagon.Length - 1 : 0;
    }
}
