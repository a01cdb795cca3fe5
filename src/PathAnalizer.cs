/*
 * Finds train routes over a track graph whose nodes are semaphore points, as a coroutine that
 * spreads its work over frames. FindPath seeds a Dijkstra-style search with the semaphores on both
 * sides of the start point. Step costs grow with branch changes, reversals, backward running,
 * blocked sections and AI-only points, and the search stops at a target point or at a station of a
 * requested type. It then walks the came-from chain twice, first to count entries and build the
 * out-and-back detours needed where the train reverses, then to fill a Route from its end toward
 * its start. The per-semaphore pathfind_ arrays and the pathfind_running flag are shared state, so
 * only one search runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// -10 - point only for AI
// -2 - block signal
// -1 - semaphore
// 1 - station beginning
// 2, 3, ... - station middle
// 0 - middle

// station_type
// -1 - depo
// 1 - gryz
// 2 - pass
// 3 - marsh
// 4 - ways_to_repaire

// switch state
// 0 - straight
// 1 - right
// 2 - left

// station_side
// 1 - left (top ic ic)  switch_figure 2
// -1 - right (bot ic ic)  switch_figure 4

// switches_info indexes
// 0 - cam switch state 1 - incorrect 2 - correct 3 - switch triangular 4 - switch symmetric right 
// 5 - switch symmetric left 6 - distance to switch

public partial class PathAnalizer : MonoBehaviour
{
    /// <summary>
    /// Used as an index into switch_state in FixedUpdate, so it must hold a valid switch index
    /// before the first physics step.
    /// </summary>
    public int switch_num = -10;
    int last_station = -1;
    int last_path = -1;
    Vector3[] path_points = new Vector3[300];
    int path_of_target_last_target = 1;

    Targets_Queue[] targets_queue = new Targets_Queue[60];
    int target_number_cur = -1;
    int target_number_last_added = -1;

    // for pathfinding
    public int blocker_id = 200000;

    public int calculateEndPoint = 100;

    public int stationTypeToFind = -1;
    public int stationNumberToSkip = 1;
    public int trainDirection = 1;
    
    /// <summary>
    /// FindPath has parameters with these same names, which shadow these fields inside it.
    /// notGoHereMult is not a parameter, so FindPath reads that field directly.
    /// </summary>
    public float indirectWayWeightMultiplier = 2f;
    public float indirectTrainMovementMultiplier = 2f;
    public float pathChangeWeightMultiplier = 1.5f;
    public float fromDirectToIncdirectChangeWeightMultiplier = 5f;
    /// <summary>
    /// Makes a step so costly that the search takes it only when nothing cheaper remains. For
    /// example, a 40-unit step becomes 4,000,000, which is still below float.MaxValue, so such
    /// points stay reachable.
    /// </summary>
    public float notGoHereMult = 100000f;

    public float train_lenght_for_test = 100f;

    /// <summary>
    /// Needs scene objects with these exact names. GameObject.Find returns null for a missing name,
    /// and the chained GetComponent call then throws.
    /// </summary>
    void Start()
    {
        train = GameObject.Find("train").GetComponent<MainTrain>();
        mask = LayerMask.GetMask("UI", "Ignore Raycast");
    
        // One Color variable is reused. Each TryParseHtmlString overwrites it before the next
        // helper's tint is set.
        Color semaphore_mark_color;
        ColorUtility.TryParseHtmlString("#003AFF", out semaphore_mark_color);
        path_highlight_helper = GameObject.Find("path_highlight_helper").GetComponent<path_highlight>();
        path_highlight_helper.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", semaphore_mark_color);

        path_of_target_highlight_helper = GameObject.Find("path_of_target_helper").GetComponent<path_highlight>();
        ColorUtility.TryParseHtmlString("#5C3B00", out semaphore_mark_color);
        path_of_target_highlight_helper.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", semaphore_mark_color);

        path_of_repair_highlight_helper = GameObject.Find("path_of_repair_highlight_helper").GetComponent<path_highlight>();
        ColorUtility.TryParseHtmlString("#FF0000", out semaphore_mark_color);
        path_of_repair_highlight_helper.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", semaphore_mark_color);

        camera = Camera.main;
        target_wagons_indicator_full = GameObject.Find("target_wagons_indicator_full").GetComponent<Target_wagons_indicator_full>();
        target_wagons_indicator_full.Hide_wagons_indicator_full_at_Start();
    }
    
    public void switch_detect_shift()
    {
        set_pos_to_next_switch();
        set_shock_at_switch_turn();
    }

  
    void FixedUpdate()
    {
        switch_info[0] = switch_state[switch_num];
    }

    /// <summary>
    /// Returns the nearest semaphore strictly behind and strictly ahead of point: the do-while
    /// steps before its first test, so point itself is never returned. get_next_point also returns
    /// the increment to use next, which keeps the walk's direction when the increment changes. Each
    /// walk ends only on a point whose semaphore entry is not -1.
    /// </summary>
    void GetSemaphorePointsAheadAndBehindPoint(int point, out int prevSemaphorePoint, out int nextSemaphorePoint)
    {
        int incr;
        int p;
        incr = -1;
        p = point;
        do
        {
            get_next_point(p, incr, out p, out incr);
        } while (semaphore[p] == -1);
        prevSemaphorePoint = p;

        incr = 1;
        p = point;
        do
        {
            get_next_point(p, incr, out p, out incr);
        } while (semaphore[p] == -1);
        nextSemaphorePoint = p;
    }

    /// <summary>
    /// Writes a Route to dt.route on success or sets dt.routeFailedToLoad on failure.
    /// findStationType -1 searches for endPoint, and any other value searches for a station of that
    /// type. A startPointNotUse of -1 or 1 penalises the seed behind or ahead, and the backtrack
    /// then passes through that seed.
    /// </summary>
    public IEnumerator FindPath(int startPoint, int endPoint, int findStationType, int stationNumberToSkip, Vector3 endPos, float train_length,
                                        int train_direction, DummyTrain dt, float indirectWayWeightMultiplier, 
                                        float pathChangeWeightMultiplier, float fromDirectToIncdirectChangeWeightMultiplier, float indirectTrainMovementMultiplier, 
                                        int startPointNotUse, bool checkElectricity)
    {
        // A second call fails at once and leaves the flag set, because the running search still
        // owns the shared arrays.
        if (pathfind_running)
        {
            if (dt != null)
                dt.routeFailedToLoad = true;
            yield break;
        }
        pathfind_running = true;

        // -1 matches no point index, so without a sorting hill no step is penalised for it.
        int sortingHillPoint = -1;
        int point_to_reserve;
        int block_point_number;
        int i;
        // start analyse
        int pointsChecked = 2;
        float dist;
        float best_dist; // to find
        int prev_point;
        bool change_direction;
        float total_weight;
        int train_dir;
        // Detours run until the train length plus this margin is cleared, so a length of 100
        // becomes 115.
        train_length += 15f;

        if (ctrl.level_with_sorting_hill)
        {
            int sortSemPointBehind; int sortSemPointAhead;
            GetSemaphorePointsAheadAndBehindPoint(braker.BR.point_for_target, out sortSemPointBehind, out sortSemPointAhead);
            sortingHillPoint = sortSemPointAhead;
        }

        // These arrays are indexed by semaphore id (semaphore[point]), not by point number.
        for (int u = 0; u < pathfind_point_weight.Length; u++)
        {
            pathfind_point_weight[u] = float.MaxValue;
            pathfind_point_visited[u] = false;
            pathfind_point_added[u] = false;
        }

        
        int semPointBehind;
        int semPointAhead;

        int semPointBehindEnd = 0;
        int semPointAheadEnd = 0;

        // Each seed costs its straight-line distance from startPoint and names the other seed as
        // its came-from point, which gives the reversal test and the backtrack a predecessor. For
        // the same reason pointsChecked starts at 2.
        GetSemaphorePointsAheadAndBehindPoint(startPoint, out semPointBehind, out semPointAhead);
        pathfind_point_num[0] = semPointBehind;
        pathfind_point_weight[semaphore[semPointBehind]] = Vector3.Distance(points[semPointBehind], points[startPoint]);
        pathfind_point_added[semaphore[semPointBehind]] = true;
        pathfind_point_came_from[semaphore[semPointBehind]] = semPointAhead;

        pathfind_forward_direction[semaphore[semPointBehind]] = false;
        pathfind_block_point_number[semaphore[semPointBehind]] = 0;


        pathfind_point_num[1] = semPointAhead;
        pathfind_point_weight[semaphore[semPointAhead]] = Vector3.Distance(points[semPointAhead], points[startPoint]);
        pathfind_point_added[semaphore[semPointAhead]] = true;
        pathfind_point_came_from[semaphore[semPointAhead]] = semPointBehind;

        pathfind_forward_direction[semaphore[semPointAhead]] = true;
        pathfind_block_point_number[semaphore[semPointAhead]] = 0;

        // A value of -2 leaves the seeds' train direction unset. For example, with train_direction
        // 1, distances of 40 behind and 30 ahead, and a multiplier of 2, the seeds weigh 80 and
        // 30.
        if (train_direction != -2)
        {
            pathfind_train_direction[semaphore[semPointBehind]] = -train_direction;
            pathfind_point_weight[semaphore[semPointBehind]] *= (train_direction == 1) ? indirectTrainMovementMultiplier : 1f;
            pathfind_train_direction[semaphore[semPointAhead]] = train_direction;
            pathfind_point_weight[semaphore[semPointAhead]] *= (train_direction == 1) ? 1f : indirectTrainMovementMultiplier;
        }

        // Seeds on AI-only points and the seed named by startPointNotUse are penalised, not
        // removed.
        if (station_border[semPointBehind] == -10)
            pathfind_point_weight[semaphore[semPointBehind]] *= notGoHereMult;
        if (station_border[semPointAhead] == -10)
            pathfind_point_weight[semaphore[semPointAhead]] *= notGoHereMult;

        if (startPointNotUse == -1)
        {
            pathfind_point_weight[semaphore[semPointBehind]] *= notGoHereMult;
        }
        if (startPointNotUse == 1)
        {
            pathfind_point_weight[semaphore[semPointAhead]] *= notGoHereMult;
        }

        // if we want to find point only by its path number
        if (findStationType == -1)
        {
            // In station mode both end semaphores stay 0 until a station is accepted.
            GetSemaphorePointsAheadAndBehindPoint(endPoint, out semPointBehindEnd, out semPointAheadEnd);
        }

        yield return null;

        int lowWeightIndex = 0;
        // fields to store in a cycle
        int point = startPoint;
        
        i = 0;
        change_direction = false;

        // The open list holds at most one entry per semaphore, so this bound is not reached: an
        // unreachable target ends the search once no unvisited entry is left.
        int limitSearch = points.Length - 10;
        
        int lowest_index = 0;
        int stationPointChecked = 0;
        int last_index = -1;
        int loop_counter = 0;
        // Each pass takes the cheapest unvisited entry of pathfind_point_num by a linear scan,
        // marks it visited and relaxes its forward and backward neighbours.
        while (pointsChecked < limitSearch)
        {
            loop_counter++;
            best_dist = float.MaxValue;
            for (int j = lowest_index; j < pointsChecked; j++)
            {
                if (best_dist > pathfind_point_weight[semaphore[pathfind_point_num[j]]] && !pathfind_point_visited[semaphore[pathfind_point_num[j]]])
                {
                    lowWeightIndex = j;
                    best_dist = pathfind_point_weight[semaphore[pathfind_point_num[j]]];
                }
                // Moves the scan start past a visited pair at its front, so entries already
                // settled at the head of the list are not scanned again.
                if (pathfind_point_visited[semaphore[pathfind_point_num[j]]] && j == lowest_index + 1 && pathfind_point_visited[semaphore[pathfind_point_num[lowest_index]]])
                {
                    lowest_index = j + 1;
                }
            }
            // No unvisited entry with a finite weight is left, so no route exists. Every exit from
            // here on clears pathfind_running.
            if (best_dist == float.MaxValue)
            {
                if (dt != null)
                    dt.routeFailedToLoad = true;
                pathfind_running = false;
                yield break;
            }
            point = pathfind_point_num[lowWeightIndex];
            train_dir = pathfind_train_direction[semaphore[point]];

            pathfind_point_visited[semaphore[pathfind_point_num[lowWeightIndex]]] = true;

            // Forward neighbours. Block point number 0 is the straight way; any other is scaled
            // by pathChangeWeightMultiplier.
            for (block_point_number = 0; block_point_number < semaphore_next_block_point[semaphore[point]].Length; block_point_number++)
            {
                // Unlike the seeds, AI-only neighbours are skipped outright. With checkElectricity
                // set, points whose electricity is below 0.5 are skipped too.
                i = semaphore_next[semaphore[point]][block_point_number];
                if (station_border[i] != -10)
                {
                    if (checkElectricity && electricity[i] < 0.5f)
                            continue;
                    // This point is compared in the reversal test and is stored as the point to
                    // reserve if this step wins.
                    point_to_reserve = get_next_point(point, 1);

                    // Each semaphore enters the open list once. Cheaper ways found later only
                    // update its weight.
                    if (!pathfind_point_added[semaphore[i]])
                    {
                        pathfind_point_num[pointsChecked] = i;
                        pathfind_point_added[semaphore[i]] = true;
                        pointsChecked++;
                    }

                    // The cost is the straight-line distance between the two semaphores, not the
                    // track length.
                    dist = Vector3.Distance(points[i], points[point]);
                    total_weight = dist;

                    if (block_point_number != 0)
                        total_weight *= pathChangeWeightMultiplier;

                    change_direction = false;

                    prev_point = pathfind_point_came_from[semaphore[point]];
                    // The step reverses the train if the exit block point, point_to_reserve,
                    // differs from the block point the train arrived through. A reversal costs
                    // fromDirectToIncdirectChangeWeightMultiplier and flips the tracked train
                    // direction.
                    if (pathfind_forward_direction[semaphore[point]])
                    {
                        if (semaphore_next_block_point[semaphore[prev_point]][pathfind_block_point_number[semaphore[point]]] != point_to_reserve)
                        {   
                            total_weight *= fromDirectToIncdirectChangeWeightMultiplier;
                            change_direction = true;
                        }
                    }
                    else
                    if (semaphore_prev_block_point[semaphore[prev_point]][pathfind_block_point_number[semaphore[point]]] != point_to_reserve)
                    {  
                        total_weight *= fromDirectToIncdirectChangeWeightMultiplier;
                        change_direction = true;    
                    }

                    if (i == sortingHillPoint || checkoccupation_by_blocker(semaphore_next_block_point[semaphore[point]][block_point_number]))
                        total_weight *= notGoHereMult;
                    // The ahead-end is penalised when entered through its own next point, and the
                    // behind-end when entered through any other block point.
                    if (i == semPointAheadEnd && semaphore_next_block_point[semaphore[point]][block_point_number] == get_next_point(i, 1))
                        total_weight *= notGoHereMult;
                    if (i == semPointBehindEnd && semaphore_next_block_point[semaphore[point]][block_point_number] != get_next_point(i, 1))
                        total_weight *= notGoHereMult;

                    // For example, a 50-unit step through block slot 1, with a reversal that
                    // leaves direction -1, multipliers of 1.5, 5 and 2, and best_dist 100, costs
                    // 50 × 1.5 × 5 × 2 + 100 = 850.
                    if (change_direction)
                        train_dir = pathfind_train_direction[semaphore[point]] * -1;
                    else
                        train_dir = pathfind_train_direction[semaphore[point]];

                    if (train_dir == -1)
                        total_weight *= indirectTrainMovementMultiplier;

                    total_weight += best_dist;
                    // The strict comparison keeps the first way found when costs tie. The winner
                    // records everything the backtrack needs.
                    if (pathfind_point_weight[semaphore[i]] > total_weight)
                    {
                        pathfind_point_weight[semaphore[i]] = total_weight;
                        pathfind_point_came_from[semaphore[i]] = point;
                        pathfind_point_to_reserve[semaphore[i]] = point_to_reserve;
                        pathfind_block_point_number[semaphore[i]] = block_point_number;
                        pathfind_forward_direction[semaphore[i]] = true;
                        pathfind_change_direction[semaphore[i]] = change_direction;
                        pathfind_increment_change[semaphore[i]] = semaphore_increment_change_next[semaphore[point]][block_point_number];
                        pathfind_train_direction[semaphore[i]] = train_dir;
                    }
                }
            }

            // The backward loop applies the same rules as the forward loop, using the prev tables,
            // the point before point as the point to reserve, distances scaled by
            // indirectWayWeightMultiplier, and a forward direction of false.
            for (block_point_number = 0; block_point_number < semaphore_prev_block_point[semaphore[point]].Length; block_point_number++)
            {
                i = semaphore_prev[semaphore[point]][block_point_number];
                if (station_border[i] != -10)
                {
                    if (checkElectricity && electricity[i] < 0.5f)
                            continue;
                    point_to_reserve = get_next_point(point, -1);

                    if (!pathfind_point_added[semaphore[i]])
                    {
                        pathfind_point_num[pointsChecked] = i;
                        pathfind_point_added[semaphore[i]] = true;
                        pointsChecked++;
                    }


                    dist = Vector3.Distance(points[i], points[point]);
                    total_weight = dist * indirectWayWeightMultiplier;

                    if (block_point_number != 0)
                        total_weight *= pathChangeWeightMultiplier;

                    change_direction = false;

                    prev_point = pathfind_point_came_from[semaphore[point]];
                    if (pathfind_forward_direction[semaphore[point]])
                    {
                        if (semaphore_next_block_point[semaphore[prev_point]][pathfind_block_point_number[semaphore[point]]] != point_to_reserve)
                        {
                            total_weight *= fromDirectToIncdirectChangeWeightMultiplier;
                            change_direction = true;
                        }
                    }
                    else
                    if (semaphore_prev_block_point[semaphore[prev_point]][pathfind_block_point_number[semaphore[point]]] != point_to_reserve)
                    {
                        total_weight *= fromDirectToIncdirectChangeWeightMultiplier;
                        change_direction = true;
                    }

                    
                    if (i == sortingHillPoint || checkoccupation_by_blocker(semaphore_prev_block_point[semaphore[point]][block_point_number]))
                        total_weight *= notGoHereMult;
                    
                    // The same side rules as in the forward loop: the block point tells the side
                    // from which the end semaphore is entered.
                    if (i == semPointAheadEnd && semaphore_prev_block_point[semaphore[point]][block_point_number] == get_next_point(i, 1))
                        total_weight *= notGoHereMult;
                    if (i == semPointBehindEnd && semaphore_prev_block_point[semaphore[point]][block_point_number] != get_next_point(i, 1))
                        total_weight *= notGoHereMult;

                    if (change_direction)
                        train_dir = pathfind_train_direction[semaphore[point]] * -1;
                    else
                        train_dir = pathfind_train_direction[semaphore[point]];

                    if (train_dir == -1)
                        total_weight *= indirectTrainMovementMultiplier;

                    total_weight += best_dist;
                    if (pathfind_point_weight[semaphore[i]] > total_weight)
                    {
                        pathfind_point_weight[semaphore[i]] = total_weight;
                        pathfind_point_came_from[semaphore[i]] = point;
                        pathfind_point_to_reserve[semaphore[i]] = point_to_reserve;
                        pathfind_block_point_number[semaphore[i]] = block_point_number;
                        pathfind_forward_direction[semaphore[i]] = false;
                        pathfind_change_direction[semaphore[i]] = change_direction;
                        pathfind_increment_change[semaphore[i]] = semaphore_increment_change_prev[semaphore[point]][block_point_number];
                        pathfind_train_direction[semaphore[i]] = train_dir;
                    }
                }
            }
            // search endpoint
            if (findStationType == -1)
            {
                // The search stops once either end semaphore is settled. Which end to use is
                // chosen after the loop.
                if (pathfind_point_visited[semaphore[semPointAheadEnd]]) 
                {
                    break;
                }
                if (pathfind_point_visited[semaphore[semPointBehindEnd]]) 
                {
                    break;
                }
            }
            else
            if (Mathf.Abs(station_border[point]) == 1 && station_type[point][0] == findStationType)
            {
                // Until stationNumberToSkip is reached, a matching point counts only when its
                // station number differs from the last one recorded, so adjacent points of one
                // station count once. After that, each matching point is tested for acceptance.
                if (stationNumberToSkip > stationPointChecked)
                {
                    if (last_index != station_number[point][0])
                    {
                        last_index = station_number[point][0];
                        stationPointChecked++;
                    }
                }
                else
                {
                    bool accept_station = true;
                    // Rejects type 3 stations that isHumpYard reports on sorting-hill levels, and
                    // any station whose straight neighbour on either side is an AI-only point.
                    if (findStationType == 3 && ctrl.level_with_sorting_hill && isHumpYard(station_number[point][0] - 1, station_path_number[point][0] - 1))
                        accept_station = false;
                    if (station_border[semaphore_next[semaphore[point]][0]] == -10 || station_border[semaphore_prev[semaphore[point]][0]] == -10)
                        accept_station = false;
                    if (accept_station)
                    {
                        // endPos moves to the accepted station, and the end pair becomes this
                        // point plus its straight neighbour in the direction it was reached. The
                        // code after the loop then handles the end as in point mode.
                        endPos = points[point];
                        if (pathfind_forward_direction[semaphore[point]])
                        {
                            semPointBehindEnd = point;
                            semPointAheadEnd = semaphore_next[semaphore[point]][0];
                        }
                        else
                        {
                            semPointAheadEnd = point;
                            semPointBehindEnd = semaphore_prev[semaphore[point]][0];
                        }
                        break;
                    }
                }
            }
            // Yields after every 201 passes. All state is kept, so the search resumes where it
            // stopped.
            if (loop_counter > 200)
            {
                loop_counter = 0;
                yield return null;
            }
        }

        yield return null;

        int endPoint_for_found_path = -1;
        // If both ends were settled, the ahead-end wins because it is checked last.
        if (pathfind_point_visited[semaphore[semPointBehindEnd]])
        {
            endPoint_for_found_path = semPointBehindEnd;
            pathfind_point_to_reserve[semaphore[semPointBehindEnd]] = get_next_point(semPointBehindEnd, 1);

        }
        if (pathfind_point_visited[semaphore[semPointAheadEnd]])
        {
            endPoint_for_found_path = semPointAheadEnd;
            pathfind_point_to_reserve[semaphore[semPointAheadEnd]] = get_next_point(semPointAheadEnd, -1);
        }
        if (endPoint_for_found_path == -1)
        {
            if (dt != null)
                dt.routeFailedToLoad = true;
            pathfind_running = false;
            yield break;
        }
        point = endPoint_for_found_path;

        // This first backtrack pass only counts entries and builds the detours, because Route
        // needs its length up front. The count is 1 for the end, plus 1 per step back, plus 2n per
        // reversal with n detour semaphores, plus 1 for the opposite end semaphore.
        int count = 1;
        change_direction = pathfind_change_direction[semaphore[endPoint_for_found_path]];
        int[][] add_points_to_change_direction_points = new int[semaphore.Length][];
        List<float> rotation_point_dist = new List<float>();
        List<int> points_to_skip_after_reverse = new List<int>();
        // The walk stops at a seed, unless startPointNotUse names that seed. The second pass uses
        // the same stop rule, or its writes would not match count.
        while ((point != semPointAhead || startPointNotUse == 1) && (point != semPointBehind || startPointNotUse == -1))
        {
            count++;
            last_index = point;
            point = pathfind_point_came_from[semaphore[point]];
            // The flag was set when the entry just left was reached from point, so the reversal
            // happens at point.
            if (change_direction)
            {
                i = point;
                // The detour keeps the direction point was reached in, flipped when that link
                // changes increment.
                int incr = (pathfind_forward_direction[semaphore[point]]) ? 1 : -1;
                if (pathfind_increment_change[semaphore[point]])
                    incr *= -1;
                var list = new List<int>();
                dist = 0;
                last_index = point;
                Vector3 v = Vector3.zero;
                // finds additional points to change direction
                while (dist < train_length || semaphore[i] == -1)
                {
                    // Ignores switch states. The walk always ends on a semaphore, so the list is
                    // never empty, and its last entry is where the train turns back.
                    i = get_next_point_without_switches_state(i, incr);
                    if (semaphore[i] != -1)
                        list.Add(i);
                    dist += Vector3.Distance(points[i], points[last_index]);
                    // For example, with train_length 115, a 20-unit step taking dist from 120 to
                    // 140 puts v 15 units back from the new point. rotation_point_dist is then the
                    // distance from v to the turning semaphore, or 0 if the mark was never passed.
                    if (dist > train_length + 10f && v == Vector3.zero)
                    {
                        v = (points[last_index] - points[i]).normalized * (dist - train_length - 10f) + points[i];
                    }
                    last_index = i;
                }

                if (v != Vector3.zero)
                {
                    rotation_point_dist.Add(Vector3.Distance(v, points[i]));
                }
                else
                {
                    rotation_point_dist.Add(0f);
                }

                // The list is laid out and back and ends with point. For [A, B] this gives [A, B,
                // A, point], because both writes for the last list entry land on index n-1.
                add_points_to_change_direction_points[semaphore[point]] = new int[list.Count * 2];
                count += add_points_to_change_direction_points[semaphore[point]].Length;
                points_to_skip_after_reverse.Add(list.Count);
                for (int j = 0; j < list.Count; j++)
                {
                    add_points_to_change_direction_points[semaphore[point]][j] = list[j];
                    add_points_to_change_direction_points[semaphore[point]][add_points_to_change_direction_points[semaphore[point]].Length - j - 2] = list[j];
                }
                add_points_to_change_direction_points[semaphore[point]][add_points_to_change_direction_points[semaphore[point]].Length - 1] = point;
                yield return null;
            }
            change_direction = pathfind_change_direction[semaphore[point]];
        }
        count++;
        yield return null;

        // Both lists were built from the end backward, so they are reversed into travel order.
        rotation_point_dist.Reverse();
        points_to_skip_after_reverse.Reverse();

        Route route = new Route(count, endPos, rotation_point_dist.ToArray(), points_to_skip_after_reverse.ToArray());
        yield return null;

        // This second pass places the end point at count - 2 and each earlier entry one slot
        // lower, so the start lands at index 0.
        int len = count - 1;
        point = endPoint_for_found_path;
        int rotation_point_num = 0;
        count = 0;
        int z;
        do
        {
            count++;
            z = len - count;
            route.point[z] = point;
            route.point_to_reserve[z] = pathfind_point_to_reserve[semaphore[point]];
            route.forward_direction[z] = pathfind_forward_direction[semaphore[point]];
            route.block_point_number[z] = pathfind_block_point_number[semaphore[point]];
            route.change_direction[z] = false;
            // A reversal point appears twice around its detour. This slot reserves toward the
            // first detour semaphore and flips direction unless the link changes increment, while
            // the array's last element repeats point with its search data, nearer the start.
            if (add_points_to_change_direction_points[semaphore[point]] != null)
                {
                route.point_to_reserve[z] = semaphore_next[semaphore[route.point[z]]][0] == add_points_to_change_direction_points[semaphore[point]][0] ? get_next_point(add_points_to_change_direction_points[semaphore[point]][0], -1) :
                                                                                          get_next_point(add_points_to_change_direction_points[semaphore[point]][0], 1);
                if (!pathfind_increment_change[semaphore[point]])
                    route.forward_direction[z] = !route.forward_direction[z];

                // split_index (n - 1) is the furthest detour semaphore, the only entry marked
                // change_direction.
                int split_index = add_points_to_change_direction_points[semaphore[point]].Length / 2 - 1;
                for (int j = 0; j < add_points_to_change_direction_points[semaphore[point]].Length; j++)
                {
                    count++;
                    z = len - count;
                    route.point[z] = add_points_to_change_direction_points[semaphore[point]][j];
                    if (j != add_points_to_change_direction_points[semaphore[point]].Length - 1)
                    {
                        route.block_point_number[z] = 0;
                        // forward_direction is false when the preceding entry in travel order (j +
                        // 1) is this semaphore's straight forward neighbour.
                        route.forward_direction[z] = semaphore_next[semaphore[route.point[z]]][0] != add_points_to_change_direction_points[semaphore[point]][j + 1];
                        route.point_to_reserve[z] = semaphore_next[semaphore[route.point[z]]][0] == add_points_to_change_direction_points[semaphore[point]][j + 1] ? get_next_point(add_points_to_change_direction_points[semaphore[point]][j + 1], -1) :
                                                                                                                                                                     get_next_point(add_points_to_change_direction_points[semaphore[point]][j + 1], 1);
                    }
                    else
                    {
                        route.point_to_reserve[z] = pathfind_point_to_reserve[semaphore[point]];
                        route.block_point_number[z] = pathfind_block_point_number[semaphore[point]];
                        route.forward_direction[z] = pathfind_forward_direction[semaphore[point]];
                    }
                    if (j == split_index)
                    {
                        route.change_direction[z] = true;
                        rotation_point_num++;
                    }
                    else
                    {
                        route.change_direction[z] = false;
                    }
                }
                yield return null;
            }
            if ((point != semPointBehind || startPointNotUse == -1) && (point != semPointAhead || startPointNotUse == 1))
                point = pathfind_point_came_from[semaphore[point]];
            else
                break;
        } while (true);

        // The last slot holds the far end semaphore of the pair, so the route runs past the
        // target. It copies its reserve point and direction from the slot before it.
        point = (endPoint_for_found_path == semPointAheadEnd) ? semPointBehindEnd : semPointAheadEnd;
        route.point[route.point.Length - 1] = point;
        route.point_to_reserve[route.point.Length - 1] = route.point_to_reserve[route.point.Length - 2];
        route.forward_direction[route.point.Length - 1] = route.forward_direction[route.point.Length - 2];
        route.block_point_number[route.point.Length - 1] = 0;
        route.change_direction[route.point.Length - 1] = false;

        yield return null;

        if (dt != null)
            dt.route = route;

        pathfind_running = false;
        yield break;
    }

}
