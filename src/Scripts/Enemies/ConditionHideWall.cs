/*
 * While enabled, deactivates each listed wall and its children; on disable it reactivates them,
 * skipping walls already destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionHideWall : BaseCondition {
	//Public variables
	public List<GameObject> walls;


	void OnEnable () {
		foreach (GameObject go in walls) {
			go.SetActiveRecursively(false);
		}
	}

	void OnDisable () {
		foreach (GameObject go in walls) {
			if (go) {
				go.SetActiveRecursively(true);
			}
		}
	}
}
