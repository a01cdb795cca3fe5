/*
 * Exercises PathAnalizer on the test layout. It covers what Start sets up and how get_next_point
 * walks through switches in both directions. It also covers the semaphore neighbour tables, and
 * the switch view that follows the switch in view and steps through switches with
 * switch_detect_shift.
 */
using UnityEngine;
using Xunit;

public class PathAnalizerTests
{
    readonly PathAnalizer analizer;

    public PathAnalizerTests()
    {
        Scene.Build();
        analizer = Scene.Get<PathAnalizer>("path_analizer");
    }

    [Fact]
    public void Start_finds_the_train_tints_the_helpers_and_hides_the_full_indicator()
    {
        // The indicator is looked up before the frame runs, because GameObject.Find does not
        // return inactive objects and Start is expected to hide it.
        var indicator = GameObject.Find("target_wagons_indicator_full");
        FrameLoop.RunFrame();

        Assert.Same(Scene.Get<MainTrain>("train"), analizer.train);
        Assert.Equal(new Color(0f, 58f / 255f, 1f, 1f), Tint("path_highlight_helper"));
        Assert.Equal(new Color(92f / 255f, 59f / 255f, 0f, 1f), Tint("path_of_target_helper"));
        Assert.Equal(new Color(1f, 0f, 0f, 1f), Tint("path_of_repair_highlight_helper"));
        Assert.False(indicator.activeSelf);
    }

    static Color Tint(string helper)
    {
        // Builds the object name by appending "_mark" to the helper name and reads the _TintColor
        // property of its renderer's material.
        return GameObject.Find(helper + "_mark").GetComponent<Renderer>().material.GetColor("_TintColor");
    }

    [Fact]
    public void The_walks_pass_switches_straight_and_turned_facing_either_way()
    {
        // Switch 8 leads on to 42 in the +1 direction, switch 15 to 45 in the -1 direction.
        Assert.Equal(9, analizer.get_next_point(8, 1));
        Assert.Equal(14, analizer.get_next_point(15, -1));
        // Turning switch 8 to state 1 and switch 15 to state 2 diverts only the walk that faces
        // each switch; the opposite increments still give 7 and 16.
        analizer.switch_state[8] = 1;
        analizer.switch_state[15] = 2;
        Assert.Equal(42, analizer.get_next_point(8, 1));
        Assert.Equal(7, analizer.get_next_point(8, -1));
        Assert.Equal(45, analizer.get_next_point(15, -1));
        Assert.Equal(16, analizer.get_next_point(15, 1));
        // This walk ignores the turned state of switch 15 and still gives its straight neighbour
        // 14.
        Assert.Equal(14, analizer.get_next_point_without_switches_state(15, -1));

        // The loop 42..44 merges at switch 12; the siding 45..49 runs against the main line's -1.
        int next, next_increment;
        // The out overload also reports the increment to continue with: from 44 going +1 the walk
        // rejoins at 12 and keeps +1.
        analizer.get_next_point(44, 1, out next, out next_increment);
        Assert.Equal((12, 1), (next, next_increment));
        analizer.get_next_point(13, -1, out next, out next_increment);
        Assert.Equal((12, -1), (next, next_increment));
        analizer.get_next_point(42, -1, out next, out next_increment);
        Assert.Equal((8, -1), (next, next_increment));
        analizer.get_next_point(15, -1, out next, out next_increment);
        Assert.Equal((45, -1), (next, next_increment));
        // Stepping +1 from the siding's first point 45 leads back to switch 15 with increment +1.
        analizer.get_next_point(45, 1, out next, out next_increment);
        Assert.Equal((15, 1), (next, next_increment));
    }

    [Fact]
    public void The_semaphore_ways_are_the_layouts_straight_way_first()
    {
        // semaphore maps a point to a semaphore index. For each index, the ways are listed
        // straight way first, with the next point and the block point one step further on, e.g. 10
        // then 11 and 43 then 44.
        int s_b = analizer.semaphore[7], hump = analizer.semaphore[29], s_d = analizer.semaphore[17];
        Assert.Equal(new[] { 10, 43 }, analizer.semaphore_next[s_b]);
        Assert.Equal(new[] { 11, 44 }, analizer.semaphore_next_block_point[s_b]);
        Assert.Equal(new[] { 4 }, analizer.semaphore_prev[s_b]);
        Assert.Equal(new[] { 3 }, analizer.semaphore_prev_block_point[s_b]);
        Assert.Equal(new[] { 14, 46 }, analizer.semaphore_prev[s_d]);
        Assert.Equal(new[] { 13, 47 }, analizer.semaphore_prev_block_point[s_d]);
        Assert.Equal(new[] { 33, 59, 54 }, analizer.semaphore_next[hump]);
        Assert.Equal(new[] { 34, 60, 55 }, analizer.semaphore_next_block_point[hump]);
        // None of the hump semaphore's three ways changes the walking direction.
        Assert.Equal(new[] { false, false, false }, analizer.semaphore_increment_change_next[hump]);
    }

    [Fact]
    public void The_switch_view_follows_the_switch_in_view_and_moves_round_the_switches()
    {
        // After one frame the view selects switch 5 and switch_info[0] holds its state 0, and the
        // next frame copies the changed state 2 in.
        FrameLoop.RunFrame();
        Assert.Equal((5, 0), (analizer.switch_num, analizer.switch_info[0]));
        analizer.switch_state[5] = 2;
        FrameLoop.RunFrame();
        Assert.Equal(2, analizer.switch_info[0]);

        // Shifting selects switch 8, moves the main camera to (160, 50, 0) and puts the path
        // highlight on point 42, where switch 8's turned way begins.
        analizer.switch_detect_shift();
        Assert.Equal(8, analizer.switch_num);
        Assert.Equal(new Vector3(160f, 50f, 0f), Camera.main.transform.position);
        Assert.Equal(analizer.points[42], GameObject.Find("path_highlight_helper").transform.position);

        var seen = new int[8];
        for (int i = 0; i < seen.Length; i++)
        {
            seen[i] = analizer.switch_num;
            analizer.switch_detect_shift();
        }
        // The view steps through switches 8 to 31 in this order and wraps back to 5 after 31.
        Assert.Equal(new[] { 8, 12, 15, 20, 24, 30, 31, 5 }, seen);
    }
}
