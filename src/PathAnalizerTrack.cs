using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The other half of PathAnalizer: loads the level's track and walks it, and holds the semaphore
/// ways, the search state, the scene references and the switch view's members.
/// </summary>
public partial class PathAnalizer : MonoBehaviour
{
    public string Level_name = "level_1";
    [HideInInspector] public Vector3[] points;
    [HideInInspector] public int[] prev_point;
    [HideInInspector] public int[] next_point;
    [HideInInspector] public int[] is_switch;
    [HideInInspector] public int[] points_path;
    [HideInInspector] public int[] points_block;
    [HideInInspector] public int[] station_border;
    [HideInInspector] public int[][] station_type;
    [HideInInspector] public int[][] station_side;
    [HideInInspector] public int[][] station_number;
    [HideInInspector] public int[][] station_path_number;
    [HideInInspector] public float[] electricity;
    [HideInInspector] public int[] semaphore;
    [HideInInspector] public int[] switch_state;
    public int[] switch_info = new int[7];

    // For each semaphore and way, in each direction: the semaphore reached, its block point (the
    // point just past it, the first of the block that it guards), and whether the increment
    // turned round on the way. Way 0 is the straight one.
    [HideInInspector] public int[][] semaphore_next;
    [HideInInspector] public int[][] semaphore_prev;
    [HideInInspector] public int[][] semaphore_next_block_point;
    [HideInInspector] public int[][] semaphore_prev_block_point;
    [HideInInspector] public bool[][] semaphore_increment_change_next;
    [HideInInspector] public bool[][] semaphore_increment_change_prev;

    // The id of what holds each block, 0 when it is free.
    [HideInInspector] public int[] block_occupation;

    // for pathfinding, one entry per semaphore
    float[] pathfind_point_weight;
    bool[] pathfind_point_visited;
    bool[] pathfind_point_added;
    bool[] pathfind_forward_direction;
    bool[] pathfind_change_direction;
    bool[] pathfind_increment_change;
    int[] pathfind_point_num;
    int[] pathfind_point_came_from;
    int[] pathfind_block_point_number;
    int[] pathfind_train_direction;
    int[] pathfind_point_to_reserve;
    bool pathfind_running;

    Controller ctrl;
    [HideInInspector] public MainTrain train;
    int mask;
    path_highlight path_highlight_helper;
    path_highlight path_of_target_highlight_helper;
    path_highlight path_of_repair_highlight_helper;
    Camera camera;
    Target_wagons_indicator_full target_wagons_indicator_full;

    void Awake()
    {
        ctrl = GameObject.Find("controller").GetComponent<Controller>();
        // Reads the level's track in the same format as PathAnalizerForMenu reads the menu's.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        string a;
        string[] fields;
        a = Level_name + "_path";

        var mem_stream = new MemoryStream(Encoding.UTF8.GetBytes(
            Resources.Load<TextAsset>("terrain/" + a).text));

        var stream = new StreamReader(mem_stream);
        a = stream.ReadLine();
        int n = int.Parse(a);

        points = new Vector3[n];
        prev_point = new int[n];
        next_point = new int[n];
        is_switch = new int[n];
        points_path = new int[n];
        points_block = new int[n];
        semaphore = new int[n];
        electricity = new float[n];
        switch_state = new int[n];

        station_border = new int[n];
        station_type = new int[n][];
        station_side = new int[n][];
        station_number = new int[n][];
        station_path_number = new int[n][];
        for (int i = 0; i < points.Length; i++)
        {
            a = stream.ReadLine();
            char[] separator = { ':' };
            fields = a.Split(separator);
            points[i].Set(float.Parse(fields[1], CultureInfo.InvariantCulture), float.Parse(fields[2], CultureInfo.InvariantCulture),
                float.Parse(fields[3], CultureInfo.InvariantCulture));
            prev_point[i] = int.Parse(fields[4]);
            next_point[i] = int.Parse(fields[5]);
            is_switch[i] = int.Parse(fields[6]);
            points_path[i] = int.Parse(fields[7]);
            points_block[i] = int.Parse(fields[8]);
            semaphore[i] = int.Parse(fields[9]);
            electricity[i] = int.Parse(fields[10]);
            station_border[i] = int.Parse(fields[11]);
            if (station_border[i] != 0)
            {
                station_type[i] = new int[] { int.Parse(fields[12]) };
                station_side[i] = new int[] { int.Parse(fields[13]) };
                station_number[i] = new int[] { int.Parse(fields[14]) };
                station_path_number[i] = new int[] { int.Parse(fields[15]) };
            }
            else
            {
                station_type[i] = new int[0];
                station_side[i] = new int[0];
                station_number[i] = new int[0];
                station_path_number[i] = new int[0];
            }
        }
        mem_stream.Dispose();
        stream.Close();

        // The view starts on the level's first switch.
        switch_num = System.Array.FindIndex(is_switch, s => s != -1);

        int semaphores = Mathf.Max(semaphore) + 1;
        semaphore_next = new int[semaphores][];
        semaphore_prev = new int[semaphores][];
        semaphore_next_block_point = new int[semaphores][];
        semaphore_prev_block_point = new int[semaphores][];
        semaphore_increment_change_next = new bool[semaphores][];
        semaphore_increment_change_prev = new bool[semaphores][];
        for (int i = 0; i < points.Length; i++)
        {
            if (semaphore[i] == -1)
                continue;
            for (int increment = 1; increment >= -1; increment -= 2)
            {
                var sem = new List<int>();
                var block_point = new List<int>();
                var increment_change = new List<bool>();
                find_semaphore_ways(i, increment, increment, sem, block_point, increment_change);
                (increment == 1 ? semaphore_next : semaphore_prev)[semaphore[i]] = sem.ToArray();
                (increment == 1 ? semaphore_next_block_point : semaphore_prev_block_point)[semaphore[i]] = block_point.ToArray();
                (increment == 1 ? semaphore_increment_change_next : semaphore_increment_change_prev)[semaphore[i]] = increment_change.ToArray();
            }
        }

        pathfind_point_weight = new float[semaphores];
        pathfind_point_visited = new bool[semaphores];
        pathfind_point_added = new bool[semaphores];
        pathfind_forward_direction = new bool[semaphores];
        pathfind_change_direction = new bool[semaphores];
        pathfind_increment_change = new bool[semaphores];
        pathfind_point_num = new int[semaphores];
        pathfind_point_came_from = new int[semaphores];
        pathfind_block_point_number = new int[semaphores];
        pathfind_train_direction = new int[semaphores];
        pathfind_point_to_reserve = new int[semaphores];
        block_occupation = new int[Mathf.Max(points_block) + 1];
    }

    /// <summary>
    /// Walks from cur in the direction increment to each semaphore that is reached without passing
    /// another one, taking the straight way of a switch before its turned way, and adds each way.
    /// </summary>
    void find_semaphore_ways(int cur, int increment, int start_increment, List<int> sem, List<int> block_point, List<bool> increment_change)
    {
        int[] ways = { get_next_point_without_switches_state(cur, increment), -1 };
        if (is_switch[cur] != -1 && increment == get_switch_increment(cur))
            ways[1] = is_switch[cur];
        foreach (int next in ways)
        {
            if (next == -1)
                continue;
            int next_increment = get_next_increment(cur, next);
            if (semaphore[next] == -1)
            {
                find_semaphore_ways(next, next_increment, start_increment, sem, block_point, increment_change);
                continue;
            }
            sem.Add(next);
            block_point.Add(get_next_point_without_switches_state(next, next_increment));
            increment_change.Add(next_increment != start_increment);
        }
    }

    public int get_next_point_without_switches_state(int cur, int increment)
    {
        if (increment == 1)
            return next_point[cur];
        else
            return prev_point[cur];
    }

    /// <summary>
    /// As get_next_point_without_switches_state, but a turned switch leads to its turned point
    /// when the walk goes the switch's way.
    /// </summary>
    public int get_next_point(int cur, int increment)
    {
        if (switch_state[cur] != 0 && increment == get_switch_increment(cur))
            return is_switch[cur];
        return get_next_point_without_switches_state(cur, increment);
    }

    /// <summary>
    /// Gives the next point and the increment that carries on away from cur in next's own linking.
    /// </summary>
    public void get_next_point(int cur, int increment, out int next, out int next_increment)
    {
        next = get_next_point(cur, increment);
        next_increment = get_next_increment(cur, next);
    }

    int get_next_increment(int cur, int next)
    {
        return (prev_point[next] == cur || next_point[next] != cur && next_point[cur] == next) ? 1 : -1;
    }

    // The turned way of a switch leaves it in the +1 direction when its turned point links back
    // to it as prev, else in the -1 direction.
    int get_switch_increment(int cur)
    {
        return (prev_point[is_switch[cur]] == cur) ? 1 : -1;
    }

    bool checkoccupation_by_blocker(int point)
    {
        return block_occupation[points_block[point]] == blocker_id;
    }

    /// <summary>
    /// Whether the sorting hill feeds the station path (both zero-based): one of the ways of the
    /// semaphore ahead of the braker reaches a point of that station and path.
    /// </summary>
    bool isHumpYard(int station, int path)
    {
        int semPointBehind; int semPointAhead;
        GetSemaphorePointsAheadAndBehindPoint(braker.BR.point_for_target, out semPointBehind, out semPointAhead);
        foreach (int p in semaphore_next[semaphore[semPointAhead]])
            if (station_border[p] != 0 && station_number[p][0] == station + 1 && station_path_number[p][0] == path + 1)
                return true;
        return false;
    }

    // Moves the view to the next switch in point order, round to the first after the last, with
    // the camera over it at its own height.
    void set_pos_to_next_switch()
    {
        do
            switch_num = (switch_num + 1) % points.Length;
        while (is_switch[switch_num] == -1);
        camera.transform.position = new Vector3(points[switch_num].x, camera.transform.position.y, points[switch_num].z);
    }

    // Marks the switch in view: the helper stands on the point that its turned way leads to.
    void set_shock_at_switch_turn()
    {
        path_highlight_helper.transform.position = points[is_switch[switch_num]];
    }
}
