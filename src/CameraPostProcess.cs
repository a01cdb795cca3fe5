using UnityEngine;

/// <summary>
/// Lets the effect also show while editing.
/// </summary>
[ExecuteInEditMode]
public class CameraPostProcess : MonoBehaviour {

    //Material that holds the post-process shader.
    public Material material;

    //Incorporates function for color altering on camera startup.
    private void Start()
    {  
        // Sent only at startup, so later field changes do not reach the shader until Start runs
        // again. Each channel is scaled by Mult, for example RedMult 0.5 with Mult 2 gives 1.
        material.SetFloat("_RedMult", RedMult * Mult);
        material.SetFloat("_GreenMult", GreenMult * Mult);
        material.SetFloat("_BlueMult", BlueMult * Mult);
        // Contrast is not scaled by Mult.
        material.SetFloat("_Contrast", Contrast);
    }

    //Painting function for blit.
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }

    //Public variable for multiplying all color channels by a floating factor.
    public float Mult = 1f;
    //Public variable for specifically multiplying the Red color channel by a floating factor.
    public float RedMult = 1f;
    //Public variable for specifically multiplying the Green color channel by a floating factor.
    public float GreenMult = 1f;
    //Public variable for specifically multiplying the Blue color channel by a floating factor.
    public float BlueMult = 1f;

    //Contrast value applied to the material in the 'Start' function above.
    public float Contrast = 1f;

}
