/*
 * Moves a wall object around a closed loop of path nodes at constant speed. Awake finds the wall
 * on this object or a child, centers the wall's parent on it and sets up the first leg.
 * FixedUpdate then slides the parent between the current source and destination nodes and moves on
 * to the next leg when the time for this one runs out. Node positions are read in the level
 * transform's space.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarMover : MonoBehaviour
{
    private int sourceIndex = 0;
    private int destIndex = 1;
    private float moveStartTime = 0;  //Value of Time.time when we begin look at moving torwards arget
    private float moveLasts = 0;  //how long in seconds the movement is going to last

    public float MoverSpeed = 20f;
    public List<Transform> pathNodes = new List<Transform>();
    private Transform levelTransform;
    private Transform mover;

    Vector3 startPosition;
    Vector3 endPosition;
    Vector3 targetPosition;

    void Awake()
    {
        levelTransform = GameController.getLevel().transform;
        if (gameObject.GetComponent<Wall>())
        {
            mover = gameObject.transform;
        }
        else if (gameObject.GetComponentInChildren<Wall>())
        {
            mover = gameObject.GetComponentInChildren<Wall>().transform;
        }
        else
        {
            Debug.LogError("No wall found for mover");
            return;
        }

        // Detaching and then reattaching the wall lets its parent move to the wall's world
        // position without dragging the wall along, so later moves of the parent start from where
        // the wall already sits.
        Transform moveParent = mover.parent;
        mover.parent = null;
        moveParent.position = mover.position;
        mover.parent = moveParent;

        CalcNextNodeValues();

        mover.gameObject.AddComponent<StarMoverNotifier>();
    }

    void FixedUpdate()
    {
        if(pathNodes.Count < 2 || !levelTransform)
            return;

        float timeSince = Time.time - moveStartTime;
        // The leg is finished, so the old destination becomes the source and the next node becomes
        // the destination; the index wraps, so nodes 0, 1, 2 are visited 0→1, 1→2, 2→0 and then
        // the loop repeats.
        if (timeSince > moveLasts)
        {
            timeSince = 0;
            sourceIndex = destIndex;
            destIndex++;
            if (destIndex >= pathNodes.Count)
            {
                destIndex = 0;
            }
            CalcNextNodeValues();
        }

        startPosition = levelTransform.TransformPoint(pathNodes[sourceIndex].localPosition);
        endPosition = levelTransform.TransformPoint(pathNodes[destIndex].localPosition);

        // Figure out the target position
        targetPosition = Vector3.Lerp(startPosition, endPosition, timeSince * 1.0f / moveLasts);

        // The interpolated world point is turned back into level space before it is written as the
        // parent's local position.
        mover.parent.localPosition = levelTransform.InverseTransformPoint(targetPosition);
    }

    void CalcNextNodeValues()
    {
        moveStartTime = Time.time;
        if (pathNodes.Count < 2)
            return;
        Vector3 sourcePos = levelTransform.TransformPoint(pathNodes[sourceIndex].localPosition);
        Vector3 destPos = levelTransform.TransformPoint(pathNodes[destIndex].localPosition);
        // A leg's duration is its distance divided by the speed: nodes 40 units apart with a
        // MoverSpeed of 20 give a leg of 2 seconds.
        moveLasts = Vector3.Distance(destPos, sourcePos) / MoverSpeed;
    }
}
