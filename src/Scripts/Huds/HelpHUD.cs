/*
 * Animates a tutorial hand prefab back and forth along the child transforms of UI_touch_ring whose
 * names begin with "p", moving at constant speed in FixedUpdate. It stays hidden until
 * ShowHelpHUDHandler or WormHoleDestroyedHandler, which also time the first segment. The hand is
 * destroyed once the level's yaw has moved at least 30 degrees from its start and 12 seconds have
 * passed since a rotation was first seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpHUD : MonoBehaviour
{
    private bool visible = false;

    private float disappearAngle = 30f;
    private float timeUntilDisappear = 12f;
    private float levelStartRotY = 0.0f;

    private GameObject level;

    private bool timeComplete = false;
    private bool rotateComplete = false;
    private List<Transform> pathNodes = new List<Transform>();

    private Transform handTransform;
    private float MoverSpeed = 80.0f;
    /// <summary>
    /// The first segment runs from node 0 to node 1.
    /// </summary>
    private int destIndex = 1;
    private int sourceIndex = 0;
    private float moveStartTime;
    private float moveLasts;
    private bool reversing = false;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 targetPosition;

    private void Start()
    {
        this.level = GameController.getLevel();
        this.levelStartRotY = this.level.transform.eulerAngles.y;

        this.useGUILayout = false;

        GameObject ringTouch = GameObject.Find("UI_touch_ring");
        if (ringTouch != null)
        {
            Transform[] transforms = ringTouch.GetComponentsInChildren<Transform>();
            foreach (Transform child in transforms)
            {
                if (child.name.StartsWith("p"))
                {
                    // Path order is the order GetComponentsInChildren returns.
                    pathNodes.Add(child);
                }
            }
        }

        GameObject newHand = Object.Instantiate(Resources.Load("HelpHandPrefab")) as GameObject;
        handTransform = newHand.transform;
        // Requires at least one path node; FixedUpdate also needs two before it moves anything.
        handTransform.position = pathNodes[0].position;
    }

    private void Update()
    {
        if (!this.visible)
        {
            return;
        }

        if (this.level)
        {
            if (this.levelStartRotY != this.level.transform.eulerAngles.y)
            {
                // Called on every frame the yaw differs, so several timers may be queued;
                // timeComplete turns true 12 s after the first.
                Invoke("HideTimer", this.timeUntilDisappear);
            }

            // DeltaAngle handles wrap-around: yaws of 350 and 10 differ by 20, not 340.
            if (Mathf.Abs(Mathf.DeltaAngle(this.level.transform.eulerAngles.y, this.levelStartRotY)) >= this.disappearAngle)
            {
                this.rotateComplete = true;
            }

            if (this.handTransform != null && this.rotateComplete && this.timeComplete)
            {
                Object.Destroy(this.handTransform.gameObject);
                this.handTransform = null;

                this.visible = false;
            }
        }
    }

    void FixedUpdate()
    {
        if (!visible || handTransform == null || pathNodes.Count < 2)
        {
            return;
        }

        // At the end of a segment the old destination becomes the source and the index ping-pongs;
        // with three nodes: 0→1, 1→2, 2→1, 1→0, 0→1.
        float currentTime = Time.time - moveStartTime;

        if (currentTime > moveLasts)
        {
            currentTime = 0;

            sourceIndex = destIndex;

            if (!reversing)
            {
                destIndex++;

                if (destIndex >= pathNodes.Count)
                {
                    reversing = !reversing;
                    destIndex = sourceIndex - 1;
                }
            }
            else
            {
                destIndex--;
                if (destIndex < 0)
                {
                    reversing = !reversing;
                    destIndex = sourceIndex + 1;
                }
            }

            CalcNextNodeValues();
        }

        startPosition = pathNodes[sourceIndex].position;
        endPosition = pathNodes[destIndex].position;

        // Resetting currentTime to 0 at a switch starts the hand at the new source node.
        targetPosition = Vector3.Lerp(startPosition, endPosition, (currentTime * 1.0f) / moveLasts);

        handTransform.position = targetPosition;
    }

    private void CalcNextNodeValues()
    {
        moveStartTime = Time.time;

        Vector3 startPosition = pathNodes[sourceIndex].position;
        Vector3 endPosition = pathNodes[destIndex].position;

        // Duration is distance over 80 units per second, so a 160-unit segment takes 2 s.
        moveLasts = Vector3.Distance(endPosition, startPosition) / MoverSpeed;
    }

    void HideTimer()
    {
        this.timeComplete = true;
    }

    void HideHelpHUDHandler()
    {
        this.visible = false;
    }

    void ShowHelpHUDHandler()
    {
        this.visible = true;
        // Restarts timing of the current segment, so the hand resumes from its source node.
        CalcNextNodeValues();
    }

    void WormHoleDestroyedHandler()
    {
        visible = true;
        CalcNextNodeValues();
    }
}
