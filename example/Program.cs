/*
 * Builds the scene, runs one frame so every component gets Start, then drives each script once and
 * prints the result. Each change is followed by RunFrame before the print, so the scripts' frame
 * messages have already acted on it.
 */
using System;
using UnityEngine;

// The start: builds the scene, runs frames and uses each job once, printing what came out.
Scene.Build();
FrameLoop.RunFrame();

var material = Scene.Get<CameraPostProcess>("main_camera").material;
Console.WriteLine("Camera material: _RedMult " + material.GetFloat("_RedMult") + ", _GreenMult " + material.GetFloat("_GreenMult")
    + ", _BlueMult " + material.GetFloat("_BlueMult") + ", _Contrast " + material.GetFloat("_Contrast"));

var menu = Scene.Get<PathAnalizerForMenu>("menu");
int point = 0;
string walk = "0";
// Each step starts from the point that the previous step returned: three steps with increment 1,
// then four with increment -1.
for (int i = 0; i < 3; i++)
    walk += " > " + (point = menu.get_next_point(point, 1));
for (int i = 0; i < 4; i++)
    walk += " < " + (point = menu.get_prev_point(point, 1));
Console.WriteLine("Menu track: " + menu.points.Length + " points; walk " + walk);

var analizer = Scene.Get<PathAnalizer>("path_analizer");
analizer.stationTypeToFind = 2;
var dummy_train = Scene.FindPath(2, 2, false);
Console.WriteLine("Route from point 2 to a station of type 2, skipping " + analizer.stationNumberToSkip + ": semaphores "
    + string.Join(" ", dummy_train.route.point));
analizer.stationTypeToFind = 4;
// The level has no station of type 4, so this search fails and route stays null.
Console.WriteLine("Route from point 2 to a station of type 4: " + (Scene.FindPath(2, 2, false).route == null ? "failed" : "found"));

Console.WriteLine("Switch in view: " + analizer.switch_num + ", state " + analizer.switch_info[0]);
analizer.switch_detect_shift();
analizer.switch_state[analizer.switch_num] = 1;
FrameLoop.RunFrame();
Console.WriteLine("After switch_detect_shift and turning it: switch " + analizer.switch_num + ", state " + analizer.switch_info[0]
    + ", camera at " + Camera.main.transform.position + ", helper at " + GameObject.Find("path_highlight_helper").transform.position);

var sound = Scene.Get<Main_train_sound_position>("train_sound").transform;
var train = Scene.Get<MainTrain>("train");
Console.WriteLine("Train sound at " + sound.position);
// The wagons are children of the train, so they move with it: their x positions 100, 80 and 60
// become 140, 120 and 100.
train.transform.position = new Vector3(40f, 0f, 0f);
Console.WriteLine("After the train moves by 40: " + sound.position);
// After this, GetFirstMainTrainWagon gives index 2 (x 100) as the front wagon instead of index 0
// (x 140).
train.reversed = true;
FrameLoop.RunFrame();
Console.WriteLine("After the train is reversed: " + sound.position);
