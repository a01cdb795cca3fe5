/*
 * Checks the menu track that PathAnalizerForMenu loads on Awake: twelve points, station data on
 * point 3 and none on point 4. Both walks must wrap round a closed loop for either increment.
 */
using UnityEngine;
using Xunit;

public class PathAnalizerForMenuTests
{
    [Fact]
    public void Awake_loads_the_menu_track_and_the_walks_go_round_its_loop()
    {
        Scene.Build();
        var menu = Scene.Get<PathAnalizerForMenu>("menu");

        Assert.Equal(12, menu.points.Length);
        Assert.Equal(new Vector3(86.6f, 0f, 50f), menu.points[1]);
        Assert.Equal(2, menu.station_type[3][0]);
        Assert.Equal(1, menu.station_number[3][0]);
        Assert.Empty(menu.station_type[4]);

        foreach (int increment in new[] { 1, -1 })
        {
            int forward = 0, backward = 0;
            for (int i = 0; i < menu.points.Length; i++)
            {
                forward = menu.get_next_point(forward, increment);
                backward = menu.get_prev_point(backward, increment);
                // For example, with increment -1 and i = 0, forward must be (12 - 1) % 12 = 11 and
                // backward (12 + 1) % 12 = 1, so get_prev_point with -1 steps forward.
                Assert.Equal((12 + i * increment + increment) % 12, forward);
                Assert.Equal((12 - i * increment - increment) % 12, backward);
            }
        }
    }
}
