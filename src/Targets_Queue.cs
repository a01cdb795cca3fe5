/// <summary>
/// An entry of PathAnalizer's queue of targets.
/// </summary>
public class Targets_Queue
{
}
