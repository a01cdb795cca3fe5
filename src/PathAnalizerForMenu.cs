/*
 * Loads the menu level's track points from a text resource into parallel arrays and offers
 * stepping along them. The component also runs in edit mode. Awake must run first, because
 * get_next_point and get_prev_point only read the loaded next_point and prev_point arrays.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

 [ExecuteInEditMode] public class PathAnalizerForMenu : MonoBehaviour
{
    public int Start_Point;
    string Level_name;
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


    void Awake()
    {
        // The coordinates are parsed with the invariant culture anyway. The integer fields use
        // this en-US culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        Level_name = "level_menu";
        string a;
        string[] fields;
        a = Level_name + "_path";

        var mem_stream = new MemoryStream(Encoding.UTF8.GetBytes(
            Resources.Load<TextAsset>("terrain/" + a).text));

        var stream = new StreamReader(mem_stream);
        // The first line holds the point count, which sizes every array. Each following line is
        // one point with ':'-separated fields, and field 0 is never read.
        a = stream.ReadLine();
        
        points = new Vector3[int.Parse(a)];
        prev_point = new int[int.Parse(a)];
        next_point = new int[int.Parse(a)];
        is_switch = new int[int.Parse(a)];
        points_path = new int[int.Parse(a)];
        points_block = new int[int.Parse(a)];
        semaphore = new int[int.Parse(a)];
        electricity = new float[int.Parse(a)];

        station_border = new int[int.Parse(a)];
        station_type = new int[int.Parse(a)][];
        station_side = new int[int.Parse(a)][];
        station_number = new int[int.Parse(a)][];
        station_path_number = new int[int.Parse(a)][];
        for (int i = 0; i < points.Length; i++)
        {
            a = stream.ReadLine();
            char[] separator = { ':' };
            fields = a.Split(separator);
            // Fields 1 to 3 are x, y and z. Electricity is parsed as an integer and stored as a
            // float.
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
            // Station data (fields 12 to 15) is read only when station_border is non-zero. Other
            // points get empty arrays, so code that reads [0] must check station_border first.
            if (station_border[i] != 0)
            {
                station_type[i] = new int[1];
                station_side[i] = new int[1];
                station_number[i] = new int[1];
                station_path_number[i] = new int[1];
                station_type[i][0] = int.Parse(fields[12]);
                station_side[i][0] = int.Parse(fields[13]);
                station_number[i][0] = int.Parse(fields[14]);
                station_path_number[i][0] = int.Parse(fields[15]);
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
    }

    /// <summary>
    /// An increment of 1 steps to next_point, and any other value, not only -1, steps to
    /// prev_point. get_prev_point is the mirror image of this.
    /// </summary>
    public int get_next_point(int cur, int increment)
    {
        if (increment == 1)
            return next_point[cur];
        else
            return prev_point[cur];
    }

    public int get_prev_point(int cur, int increment)
    {
        if (increment == 1)
            return prev_point[cur];
        else
            return next_point[cur];
    }


    void Update()
    {
    }
}
