/*
 * Loops a linear animation of the material's main texture offset on this object's legacy Animation
 * component. The curves run from 1 at time zero to speedx and speedy after time seconds.
 */
using UnityEngine;

public class TexturePanner : MonoBehaviour
{
    public float speedx;
    public float time;
    public float speedy;

    private void Start()
    {
        var clip = new AnimationClip { };
        clip.SetCurve("", typeof(Material), "_MainTex.offset.x", AnimationCurve.Linear(0, 1, time, speedx));
        gameObject.animation.AddClip(clip, clip.name);
        gameObject.animation.wrapMode = WrapMode.Loop;
        gameObject.animation.Play(clip.name);

        // The same clip object already holds the x curve, so it is added and played again with
        // both curves.
        clip.SetCurve("", typeof(Material), "_MainTex.offset.y", AnimationCurve.Linear(0, 1, time, speedy));
        gameObject.animation.AddClip(clip, clip.name);
        gameObject.animation.wrapMode = WrapMode.Loop;
        gameObject.animation.Play(clip.name);

    }
}
