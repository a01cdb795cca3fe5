/*
 * Checks that the train's sound object takes a wagon as its parent once a frame runs. It sits on
 * wagon 0 normally and on wagon 2 when the train is reversed. It attaches again after being
 * detached or after a new train id, and stays where it is while the train has no wagons.
 */
using UnityEngine;
using Xunit;

public class MainTrainSoundTests
{
    readonly MainTrain train;
    readonly Main_train_sound_position sound;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test builds its own scene and looks up
    /// train and sound again.
    /// </summary>
    public MainTrainSoundTests()
    {
        Scene.Build();
        train = Scene.Get<MainTrain>("train");
        sound = Scene.Get<Main_train_sound_position>("train_sound");
    }

    [Fact]
    public void The_sound_rides_on_the_front_wagon()
    {
        FrameLoop.RunFrame();
        Assert.Same(train.wagon[0], sound.transform.parent);

        train.transform.position = new Vector3(40f, 0f, 0f);
        // Moving the train to x = 40 is expected to carry the sound to x = 140 with no further
        // frame, because the sound follows the train through its parent wagon.
        Assert.Equal(new Vector3(140f, 0f, 0f), sound.transform.position);
    }

    [Fact]
    public void The_sound_moves_when_the_train_is_reversed_let_go_or_replaced()
    {
        FrameLoop.RunFrame();
        train.reversed = true;
        FrameLoop.RunFrame();
        // Once reversed, the next frame moves the sound to wagon 2 and places it exactly on that
        // wagon's position.
        Assert.Same(train.wagon[2], sound.transform.parent);
        Assert.Equal(train.wagon[2].position, sound.transform.position);

        // ParentToWorld detaches the sound, and ForceUpdate alone, with no frame run, is expected
        // to attach it to wagon 2 again.
        sound.ParentToWorld();
        Assert.Null(sound.transform.parent);
        sound.ForceUpdate();
        Assert.Same(train.wagon[2], sound.transform.parent);

        // Other wagons under the same train id change nothing; a new id attaches the sound again.
        train.wagon = new[] { new GameObject("other_wagon").transform };
        FrameLoop.RunFrame();
        Assert.NotSame(train.wagon[0], sound.transform.parent);
        train.freetrainMirror.train_id = 7;
        FrameLoop.RunFrame();
        Assert.Same(train.wagon[0], sound.transform.parent);
    }

    [Fact]
    public void With_no_wagon_the_sound_stays_until_a_wagon_is_there()
    {
        train.wagon = new Transform[0];
        sound.transform.position = new Vector3(5f, 0f, 5f);
        // Two frames with an empty wagon array leave the sound with no parent, at the position set
        // by hand.
        FrameLoop.RunFrame();
        FrameLoop.RunFrame();
        Assert.Null(sound.transform.parent);
        Assert.Equal(new Vector3(5f, 0f, 5f), sound.transform.position);

        // Here one wagon appearing under the unchanged train id is enough for the next frame to
        // attach the sound.
        train.wagon = new[] { new GameObject("wagon").transform };
        FrameLoop.RunFrame();
        Assert.Same(train.wagon[0], sound.transform.parent);
    }
}
