/*
 * Checks that, after one frame, the camera's post-process material holds each colour multiplier
 * scaled by Mult and the contrast unscaled.
 */
using UnityEngine;
using Xunit;

// The scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CameraPostProcessTests
{
    [Fact]
    public void Start_sends_each_channel_times_Mult_and_the_unscaled_contrast()
    {
        Scene.Build();
        // The first frame runs each component's Start once.
        FrameLoop.RunFrame();

        var material = Scene.Get<CameraPostProcess>("main_camera").material;
        // Scene.Build sets Mult 2 with red 0.5, green 0.8 and blue 1.2, giving 1, 1.6 and 2.4;
        // contrast stays 1.1.
        Assert.Equal(1f, material.GetFloat("_RedMult"));
        Assert.Equal(1.6f, material.GetFloat("_GreenMult"));
        Assert.Equal(2.4f, material.GetFloat("_BlueMult"));
        Assert.Equal(1.1f, material.GetFloat("_Contrast"));
    }
}
