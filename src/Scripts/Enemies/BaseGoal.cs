/*
 * Base for enemy goals. Each goal starts disabled in Awake until SetEnabled turns it on.
 * Subclasses report their result through GoalComplete, which disables the goal and then raises
 * GoalCompleted, or through GoalFail, which raises GoalFailed and leaves the goal enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseGoal : MonoBehaviour {
	// Public variables defs

	public delegate void GoalCompletedDelegate(BaseGoal goal);	
	public event GoalCompletedDelegate GoalCompleted;

	public delegate void GoalFailedDelegate(BaseGoal goal);	
	public event GoalFailedDelegate GoalFailed;

	// Private Start and Update script

	void Awake () {
		this.enabled = false;
	}

	// Use this for initialization
	void Start () {
	
	}

	// Protected functions

	protected void GoalComplete(BaseGoal goal) {
		this.enabled = false;
		// The null check skips raising the event when no listener has subscribed.
		if (GoalCompleted != null) {
			GoalCompleted(goal);
		}
	}

	protected void GoalFail(BaseGoal goal) {
		if (GoalFailed != null) {
			GoalFailed(goal);
		}
	}

	// Public functions

	public void SetEnabled(bool enabled) {
		this.enabled = enabled;
	}

	public void SetGoalFailed() {
		this.GoalFail(this);
	}

	public abstract List<GameObject> GetTargets();
}
