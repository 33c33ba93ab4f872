/*
 * Drives a star's texture, pulsing scale and hit feedback from its mode, and the returned
 * wallAction tells the caller what should happen to walls when the star is hit. RecieveHit counts
 * hits and flips a toggle flag on every call, then picks the texture, pulse speed and action for
 * the current mode. Update reads the same counter and flag to decide whether Pulse runs each
 * frame. Sounds and spawned effects also depend on GameController switches.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarVisual : MonoBehaviour {

    public enum starMode
    {
        normal,
        toggle,
        redGiant
    };

    public enum wallAction
    {
        none,
        removeWall,
        addWall,
        goalFailed
    };

    private starMode mode = starMode.normal;
    private int hitCount = 0;
    /// <summary>
    /// Multiplier on frame time in Pulse: at 1 each half of a pulse takes about a second, at 4
    /// about a quarter second, and at 20 about a twentieth.
    /// </summary>
    private float animTimeStretch = 1;
    /// <summary>
    /// Flipped on every hit in every mode, so it is true after an odd number of hits and false
    /// after an even number.
    /// </summary>
    private bool startToggle = false;

    public Texture Normal;
    public Texture Toggle;
    public Texture RedGiant;
    public Texture SuperNova;
    private GameObject starLitEffect;

 	public GameObject StarLitEffect
    {
        set
        {
            starLitEffect = value;
        }
        get
        {
            return starLitEffect;
        }
    }

    private float scaleValue = 0.9f;
    public Vector3 pulseScale;
    private float animTime;
    private bool animScaleUp = false;
    private Vector3 originalScale;
    private Vector3 fromScale;

    public List<AudioClip> starLitClips;

    void Start()
    {
        renderer.material.SetTexture("_MainTex", Normal);
        originalScale = gameObject.transform.localScale;
        fromScale = gameObject.transform.localScale;
        // pulseScale is overwritten here with 90% of the starting scale, so any value set in the
        // inspector is replaced.
        pulseScale = new Vector3(originalScale.x * scaleValue, originalScale.y * scaleValue, originalScale.z * scaleValue);
    }

    public void SetMode(starMode newMode)
    {
        mode = newMode;
    }

    public starMode GetMode()
    {
        return mode;
    }

    void Update()
    {
        switch (mode)
        {
            case starMode.toggle:
                {
                    if(startToggle)
                    {
                        Pulse();
                    }
                }
            break;
            case starMode.redGiant:
                {
                    // A red giant pulses only after its first and second hits; from the third hit
                    // on, its scale stops changing.
                    if(hitCount == 1 || hitCount == 2)
                    {
                        Pulse();
                    }
                }
                break;
        }
    }

    public wallAction RecieveHit()
    {
        hitCount++;
        startToggle = !startToggle;
        switch(mode)
        {
            case starMode.toggle:
            {
                // Odd hits light a toggle star and open its wall; even hits restore the normal
                // texture and scale and close the wall again.
                if(startToggle)
                {
                    if(starLitEffect && GameController.useStarLitEffect)
                    {
                        Instantiate(starLitEffect, transform.position, transform.rotation);
                    }
                    animTimeStretch = 4;
                    renderer.material.SetTexture("_MainTex", Toggle);
                    return wallAction.removeWall;
                }
                else
                {
                    animTimeStretch = 1;
                    renderer.material.SetTexture("_MainTex", Normal);
                    // Scale is reset because Pulse may have left the star anywhere between its
                    // original size and its pulse size.
                    gameObject.transform.localScale = originalScale;
                    return wallAction.addWall;
                }
            }
            case starMode.redGiant:
            {
                    // Only the first hit turns the star red and removes the wall; any later hit
                    // shows the supernova texture and reports a failed goal.
                    if(hitCount == 1)
                    {
                        if(starLitEffect && GameController.useStarLitEffect)
                        {
                            Instantiate(starLitEffect, transform.position, transform.rotation);
                        }
                        animTimeStretch = 20;
                        renderer.material.SetTexture("_MainTex", RedGiant);
                        PlayStartLitSound();
                        return wallAction.removeWall;
                    }
                    else
                    {
                        renderer.material.SetTexture("_MainTex", SuperNova);
                        return wallAction.goalFailed;
                    }
            }
            case starMode.normal:
            {
                    // hitCount was already incremented at the top, so this check passes on every
                    // hit, and a normal star shows the Toggle texture once it has been hit.
                    if(hitCount >= 1)
                    {
                        renderer.material.SetTexture("_MainTex", Toggle);
                    }
                    PlayStartLitSound();
                    if(starLitEffect && GameController.useStarLitEffect)
                    {
                        Instantiate(starLitEffect, transform.position, transform.rotation);
                    }
                return wallAction.none;
            }
        }
        return wallAction.none;
    }
    void Pulse()
    {
        animTime += Time.deltaTime * animTimeStretch;
        // When a half-cycle ends, the direction reverses and the next half starts from the current
        // scale, so the motion stays continuous. animScaleUp starts false, so the first half moves
        // toward the original scale.
        if(animTime > 1)
        {
            animScaleUp = !animScaleUp;
            animTime = 0;
            fromScale = gameObject.transform.localScale;
        }

        if(animScaleUp)
        {
            gameObject.transform.localScale = Vector3.Lerp(fromScale, pulseScale, animTime);
        }
        else
        {
            gameObject.transform.localScale = Vector3.Lerp(fromScale, originalScale, animTime);
        }
    }

    private void PlayStartLitSound()
    {
        // With an empty clip list, an error is logged and no sound plays.
        if(starLitClips.Count == 0)
        {
            Debug.LogError("No starlit sounds defined!");
            return;
        }

        if(audio && GameController.useStarLitSound)
        {
            // The int overload of Random.Range excludes its upper bound, so any index from 0 to
            // Count-1 can be picked.
            audio.clip = starLitClips[Random.Range(0, starLitClips.Count)];
            audio.Play();
        }
    }
}
