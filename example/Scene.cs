using UnityEngine;

/// <summary>
/// Does Unity's part for the example and the tests: builds the scene that the scripts look up by
/// name, with what the level's scene sets in the inspector, and starts a route search as a
/// caller in the game does.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        FrameLoop.Clear();
        var train = new GameObject("train").AddComponent<MainTrain>();
        train.wagon = new Transform[3];
        for (int i = 0; i < train.wagon.Length; i++)
        {
            train.wagon[i] = new GameObject("wagon_" + i).transform;
            train.wagon[i].position = new Vector3(100f - 20f * i, 0f, 0f);
            train.wagon[i].parent = train.transform;
        }
        new GameObject("objects").AddComponent<ObjectsGenerator>();
        new GameObject("controller").AddComponent<Controller>().level_with_sorting_hill = true;
        new GameObject("braker").AddComponent<braker>().point_for_target = 27;
        foreach (string helper in new[] { "path_highlight_helper", "path_of_target_helper", "path_of_repair_highlight_helper" })
        {
            var mark = new GameObject(helper + "_mark");
            mark.AddComponent<Renderer>();
            mark.transform.parent = new GameObject(helper).AddComponent<path_highlight>().transform;
        }
        new GameObject("target_wagons_indicator_full").AddComponent<Target_wagons_indicator_full>();

        var camera = new GameObject("main_camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 50f, 0f);
        var post_process = camera.AddComponent<CameraPostProcess>();
        post_process.material = new Material();
        post_process.Mult = 2f;
        post_process.RedMult = 0.5f;
        post_process.GreenMult = 0.8f;
        post_process.BlueMult = 1.2f;
        post_process.Contrast = 1.1f;

        new GameObject("train_sound").AddComponent<Main_train_sound_position>();
        new GameObject("menu").AddComponent<PathAnalizerForMenu>();
        new GameObject("path_analizer").AddComponent<PathAnalizer>();
    }

    public static T Get<T>(string name) where T : class
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // Starts PathAnalizer.FindPath with the analyser's own search fields; endPoint counts only
    // when stationTypeToFind is -1.
    public static DummyTrain StartFindPath(int startPoint, int endPoint, bool checkElectricity)
    {
        var analizer = Get<PathAnalizer>("path_analizer");
        var dummy_train = new GameObject("dummy_train").AddComponent<DummyTrain>();
        analizer.StartCoroutine(analizer.FindPath(startPoint, endPoint, analizer.stationTypeToFind, analizer.stationNumberToSkip,
            analizer.points[endPoint], analizer.train_lenght_for_test, analizer.trainDirection, dummy_train,
            analizer.indirectWayWeightMultiplier, analizer.pathChangeWeightMultiplier,
            analizer.fromDirectToIncdirectChangeWeightMultiplier, analizer.indirectTrainMovementMultiplier, 0, checkElectricity));
        return dummy_train;
    }

    // Runs frames until the search has ended, at most a thousand.
    public static DummyTrain FindPath(int startPoint, int endPoint, bool checkElectricity)
    {
        var dummy_train = StartFindPath(startPoint, endPoint, checkElectricity);
        for (int frame = 0; frame < 1000 && dummy_train.route == null && !dummy_train.routeFailedToLoad; frame++)
            FrameLoop.RunFrame();
        return dummy_train;
    }
}
