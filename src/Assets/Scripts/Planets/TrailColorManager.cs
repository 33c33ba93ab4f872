/*
 * Turns a particle trail redder as the ball nears its hit limit. Awake caches the game rules and
 * the particle animator's colors. Start subscribes BallHit to the ball's hit event, and OnDestroy
 * unsubscribes it. Each new hit past half the limit moves the trail colors one step further toward
 * red.
 */
using UnityEngine;

public class TrailColorManager : MonoBehaviour
{
    private int hitLimit;
    private int hitsLeft;
    private int lastCount;
    private int hitCount;
    private Ball ball;
    private GameRules rules;
    private ParticleAnimator pa;
    private Color[] paColors;
    private Color tColor;

    void Start()
    {
        GameObject ballTemp = GameController.getBall();
        if (ballTemp)
        {
            ball = ballTemp.GetComponent<Ball>();
            if (ball)
            {
                ball.BallHit += BallHit;
            }
        }
    }

    void OnDestroy()
    {
        if (ball)
        {
            ball.BallHit -= BallHit;
        }
    }

    void ResetInLevelStart()
    {
    }

    void Awake()
    {
        rules = GameController.GetGameRules();
        hitLimit = rules.hitLimit;
        hitsLeft = hitLimit - Ball.HitCount;
        pa = gameObject.GetComponent<ParticleAnimator>();
        paColors = pa.colorAnimation;
        lastCount = 0;
        hitCount = 0;
    }

    void BallHit()
    {
        hitLimit = rules.hitLimit;
        hitCount = Ball.HitCount;
        // Work is done only when the shared Ball.HitCount has risen since the last handled hit, so
        // a repeated event with the same count changes nothing.
        if (lastCount < hitCount)
        {
            hitsLeft = hitLimit - hitCount;
            // With a hitLimit of 10, the shift starts once fewer than 5 hits remain, which is from
            // the sixth hit on.
            if (hitsLeft < hitLimit * 0.5f)
            {
                for (int i = 0; i < 4; i ++)
                {
                    tColor = paColors[i];
                    // Each step moves red 1/(hitLimit/2 - 1) of the way to 1 and cuts green and
                    // blue by that same fraction, while alpha is kept. With a hitLimit of 10 the
                    // fraction is a quarter, so a red of 0.2 becomes 0.4. Only the first four
                    // colors change.
                    tColor = new Color(tColor.r + (1 - tColor.r) / ((hitLimit * 0.5f) - 1), tColor.g - tColor.g / ((hitLimit * 0.5f) - 1), tColor.b - tColor.b / ((hitLimit * 0.5f) - 1), tColor.a);
                    paColors[i] = tColor;
                }
                pa.colorAnimation = paColors;
            }
            lastCount = hitCount;
        }
    }
}
