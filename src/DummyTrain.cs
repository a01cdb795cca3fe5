using UnityEngine;

/// <summary>
/// Receives what PathAnalizer.FindPath found: the route, or that there is none.
/// </summary>
public class DummyTrain : MonoBehaviour
{
    public Route route;
    public bool routeFailedToLoad;
}
