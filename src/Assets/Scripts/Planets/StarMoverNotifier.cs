/*
 * Keeps the parent's StarMover enabled in step with this component and the sibling Wall. Awake
 * subscribes to the Wall's BallHitWall event. Start then sets the StarMover to match whether the
 * Wall is enabled. Enabling or disabling this component turns the StarMover on or off, and the
 * first ball hit stops it for good.
 */
using UnityEngine;

public class StarMoverNotifier : MonoBehaviour {

    void Awake()
    {
        if (gameObject.GetComponent<Wall>())
        {
            gameObject.GetComponent<Wall>().BallHitWall += BallHitWall;
        }
        else
        {
            Debug.Log("No wall to add ballhitwall");
        }
    }

    void Start()
    {
        // OnEnable runs before Start and has already switched the StarMover on, so this line can
        // switch it off again when the Wall component is disabled.
        if (gameObject.GetComponent<Wall>().enabled)
        {
            EnableStarMover();
        }
        else
        {
            DisableStarMover();
        }
    }

    void OnEnable()
    {
        EnableStarMover();
    }

    void EnableStarMover()
    {
        if (transform.parent.GetComponent<StarMover>())
        {
            transform.parent.GetComponent<StarMover>().enabled = true;
        }
        else
        {
            Debug.Log("No starmover");
        }
    }

    /// <summary>
    /// Disabling or destroying this object stops the parent's StarMover as well.
    /// </summary>
    void OnDisable()
    {
        DisableStarMover();
    }

    void DisableStarMover()
    {
        if (transform.parent.GetComponent<StarMover>())
        {
            transform.parent.GetComponent<StarMover>().enabled = false;
        }
        else
        {
            Debug.Log("No starmover");
        }
    }

    /// <summary>
    /// Stops the parent's StarMover and then unsubscribes, so later hits on the same Wall no longer
    /// reach this handler.
    /// </summary>
    void BallHitWall(Wall wall, GameObject ball)
    {
        if (transform.parent.GetComponent<StarMover>())
        {
            transform.parent.GetComponent<StarMover>().enabled = false;
        }
        else
        {
            Debug.Log("No starmover");
        }

        if (gameObject.GetComponent<Wall>())
        {
            gameObject.GetComponent<Wall>().BallHitWall -= BallHitWall;
        }
        else
        {
            Debug.Log("No wall to remove ballhitwall");
        }
    }
}
