using UnityEngine;

/// <summary>
/// A route found by PathAnalizer.FindPath: its semaphore points in order, with what is reserved,
/// the way taken and whether the train reverses at each.
/// </summary>
public class Route
{
    public int[] point;
    public int[] point_to_reserve;
    public int[] block_point_number;
    public bool[] forward_direction;
    public bool[] change_direction;
    public Vector3 endPos;
    public float[] rotation_point_dist;
    public int[] points_to_skip_after_reverse;

    public Route(int count, Vector3 endPos, float[] rotation_point_dist, int[] points_to_skip_after_reverse)
    {
        point = new int[count];
        point_to_reserve = new int[count];
        block_point_number = new int[count];
        forward_direction = new bool[count];
        change_direction = new bool[count];
        this.endPos = endPos;
        this.rotation_point_dist = rotation_point_dist;
        this.points_to_skip_after_reverse = points_to_skip_after_reverse;
    }
}
