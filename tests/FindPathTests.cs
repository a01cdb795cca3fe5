/*
 * Checks PathAnalizer.FindPath on the level's track through Scene. Each case sets the search
 * fields, runs frames until the search ends, then compares the route's semaphore points or checks
 * that the search failed. xUnit makes a new instance for each test, so the constructor rebuilds
 * the scene and no route, held block or setting carries over. Tests in one class run one after
 * another, which the static frame loop needs.
 */
using UnityEngine;
using Xunit;

public class FindPathTests
{
    readonly PathAnalizer analizer;

    public FindPathTests()
    {
        Scene.Build();
        FrameLoop.RunFrame();
        analizer = Scene.Get<PathAnalizer>("path_analizer");
        // Set to 0 so that no station is skipped unless a test sets the field itself.
        analizer.stationNumberToSkip = 0;
    }

    DummyTrain Search(int startPoint, int endPoint, int stationType = -1, bool checkElectricity = false)
    {
        analizer.stationTypeToFind = stationType;
        return Scene.FindPath(startPoint, endPoint, checkElectricity);
    }

    [Fact]
    public void The_route_to_the_first_station_of_a_type_runs_over_its_semaphores_to_the_end_span()
    {
        Assert.Equal(new[] { 4, 38, 40 }, Search(2, 2, 2).route.point);
    }

    [Fact]
    public void Routes_to_an_end_ahead_behind_or_in_the_start_span()
    {
        Assert.Equal(new[] { 4, 7, 10, 14, 17 }, Search(2, 16).route.point);
        Assert.Equal(new[] { 10, 7, 4 }, Search(13, 6).route.point);
        // Back over two semaphores with the passing loop beside the way: straight back.
        Assert.Equal(new[] { 14, 10, 7 }, Search(16, 9).route.point);
        Assert.Equal(new[] { 1, 4 }, Search(2, 3).route.point);
        Assert.Equal(new[] { 4, 1 }, Search(3, 2).route.point);
    }

    [Fact]
    public void Stations_are_skipped_by_count_and_by_electricity()
    {
        analizer.stationNumberToSkip = 1;
        Assert.Equal(new[] { 4, 7, 43, 14 }, Search(2, 2, 2).route.point);
        analizer.stationNumberToSkip = 0;
        // Checking power alone gives the same route as skipping one station, so the first type-2
        // station is passed over when power is checked.
        Assert.Equal(new[] { 4, 7, 43, 14 }, Search(2, 2, 2, true).route.point);
    }

    [Fact]
    public void The_siding_behind_a_switch_is_reached_by_running_past_it_and_reversing()
    {
        var route = Search(9, 47).route;
        Assert.Equal(new[] { 10, 14, 17, 19, 17, 46, 48 }, route.point);
        // The train reverses only at semaphore 19, then runs back through 17 to the siding's
        // semaphores 46 and 48.
        Assert.Equal(new[] { false, false, false, true, false, false, false }, route.change_direction);
    }

    [Fact]
    public void Held_blocks_and_AI_only_points_are_kept_off_the_route()
    {
        // Holding the block of point 11 for the blocker moves the route off 4, 7, 10, 14, 17 and
        // onto 43 in place of 10.
        analizer.block_occupation[analizer.points_block[11]] = analizer.blocker_id;
        Assert.Equal(new[] { 4, 7, 43, 14, 17 }, Search(2, 16).route.point);
        // The main line through the AI-only point 22 is the shorter way.
        Assert.Equal(new[] { 17, 19, 51, 26, 29 }, Search(16, 28).route.point);
    }

    [Fact]
    public void With_the_sorting_hill_its_paths_are_passed_over_for_another_station()
    {
        Assert.Equal(new[] { 26, 51, 19 }, Search(27, 27, 3).route.point);
        // Without the hill, the type-3 search no longer turns back towards 19 and instead finds
        // the station ahead through 29, 33 and 35.
        Scene.Get<Controller>("controller").level_with_sorting_hill = false;
        Assert.Equal(new[] { 29, 33, 35 }, Search(27, 27, 3).route.point);
    }

    [Fact]
    public void Failed_searches_end_and_leave_the_analyser_ready()
    {
        analizer.stationTypeToFind = 2;
        // A second search started while this one runs fails at once, and this one still finishes
        // within ten frames.
        var first = Scene.StartFindPath(2, 2, false);
        Assert.True(Scene.StartFindPath(2, 2, false).routeFailedToLoad);
        for (int frame = 0; frame < 10; frame++)
            FrameLoop.RunFrame();
        Assert.Equal(new[] { 4, 38, 40 }, first.route.point);

        // An end in the unpowered siding with checkElectricity, and a station type the level lacks.
        Assert.True(Search(2, 39, -1, true).routeFailedToLoad);
        Assert.True(Search(2, 2, 4).routeFailedToLoad);
        Assert.Equal(new[] { 4, 38, 40 }, Search(2, 2, 2).route.point);
    }
}
