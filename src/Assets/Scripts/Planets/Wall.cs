/*
 * Hides the wall's own renderer at start. When HitWithBall is called, it raises BallHitWall to
 * subscribers and asks a HUD on the main camera to play its hit effect.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    public StarVisual.starMode starMode = StarVisual.starMode.normal;
    public GameObject visualPref;
    public Vector3 visualObjectScale = new Vector3(2, 2, 2);
    public Color wallColor = new Color();
    public bool wallHit = false;
    public int hitCounter = 0;
    public float lastHitTime = 0;

    public GameObject wallHitEffect = null;

    /// <summary>
    /// Handlers receive the wall that was hit and the ball that hit it.
    /// </summary>
    public delegate void BallHitWallDelegate(Wall wall, GameObject ball);
    public event BallHitWallDelegate BallHitWall;

	// Use this for initialization
	void Start ()
    {
        lastHitTime = Time.time;
        renderer.enabled = false;
	}

    public void HitWithBall (GameObject ball)
    {
        // The HUD effect plays only when at least one handler is subscribed, so with no
        // subscribers a hit has no visible result.
        if (BallHitWall != null)
        {
            BallHitWall(this, ball);

            HUD hud = Camera.main.GetComponent<HUD>();
            if (hud)
            {
                hud.PlayHitEffect();
            }
        }
    }
}
