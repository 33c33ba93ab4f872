/*
 * Runs a hit-the-walls goal one wall at a time. On the first enable only the first wall is
 * activated and subscribed; the others are deactivated along with their children. Hits are handled
 * as in the unordered goal: a bonus to GameRules, plus a star-mode outcome or removal from the
 * list. Removing the hit wall from the shared list makes the next remaining wall the one that
 * EnableWall brings up. The goal completes when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalHitAllWallsOrder : BaseGoal {
	// Public variables
	public List<GameObject> walls;
	
	private bool firstJumped = false;
	private List<GameObject> activeWalls = new List<GameObject>();

	/// <summary>
	/// Private, so unlike the unordered goal it cannot be set per level from the inspector and
	/// stays at 2.
	/// </summary>
	int hitBonus = 2;
	
	void OnEnable() {
		// This assigns the same list object, not a copy, so every removal from activeWalls also
		// shrinks walls; the next-wall step below depends on that.
		activeWalls = walls;
		
		foreach (GameObject go in activeWalls) {
			// firstJumped is never cleared, so only the first wall met on the first enable is
			// activated; every later wall, and every wall on a later enable, is deactivated.
			if (firstJumped) {
				go.SetActiveRecursively(false);
			} else {
				firstJumped = true;
				EnableWall(go);
			}
		}
		
		Ball ball = GameController.getBall().GetComponent<Ball>();
		if (ball && activeWalls.Count > 0) {
			if (activeWalls[0] != null && activeWalls[0].GetComponent<Wall>()) {
				Wall wall = activeWalls[0].GetComponent<Wall>();
				if (wall) {
					ball.SetDefaultColor();
				}
			} else {
				Debug.Log("Ball default color not set, missing go or wall");
			}
		}
	}
	
	void OnDisable() {
		foreach (GameObject go in walls) {
			if (go == null) { continue; }
			Wall wall = go.GetComponent<Wall>();
			wall.gameObject.renderer.enabled = true;
		}
		foreach (GameObject go in activeWalls) {
			if (go) {
				Wall wall = go.GetComponent<Wall>();
				wall.BallHitWall -= new Wall.BallHitWallDelegate(WallHit);
			}
		}
	}
	
	private void WallHit(Wall wall, GameObject ball) {
		bool ok = true;
		if (ok == true) {
			GameRules rules = GameController.GetGameRules();
			if (rules) {
				rules.GoalTargetHit(wall, hitBonus);
			}
			
			GameObject go = wall.visualPref;
			if (go) {
				StarVisual visual = go.GetComponent<StarVisual>();
				// Modes other than normal let the star visual add the wall again, remove it or
				// fail the goal.
				if (visual.GetMode() != StarVisual.starMode.normal) {
					StarVisual.wallAction result = visual.RecieveHit();
					switch (result) {
					case StarVisual.wallAction.addWall:
						activeWalls.Add(wall.gameObject);
						break;
					case StarVisual.wallAction.removeWall:
						activeWalls.Remove(wall.gameObject);
						break;
					case StarVisual.wallAction.goalFailed:
						GoalFail(this);
						break;
					}
				} else {
					visual.RecieveHit();
					// A normal-mode wall is finished by one hit and unsubscribed.
					activeWalls.Remove(wall.gameObject);
					if (wall) {
						wall.BallHitWall -= new Wall.BallHitWallDelegate(WallHit);
					}
				}
			}

			// Next wall, once the hit one is done
			if (walls.Count > 0 && !walls.Contains(wall.gameObject)) {
				// Once the hit wall is gone from the shared list, the new first entry is
				// activated. For example, with walls A, B, C, a normal hit on A removes it and
				// enables B.
				EnableWall(walls[0]);
			}		
		}
		
		if (activeWalls.Count == 0) {
			GoalComplete(this);
		} else {
			Ball ballScript = ball.GetComponent<Ball>();
			if (ball) {
				ballScript.SetDefaultColor();
			}
		}
	}
	
	/// <summary>
	/// Activates the wall and its children, then subscribes to its hits. It then hides the wall's
	/// renderer and spawns the visual at the wall's position, under the wall's parent, with the
	/// wall's scale, star mode and hit effect.
	/// </summary>
	private void EnableWall(GameObject go) {
		go.SetActiveRecursively(true);
		Wall wall = go.GetComponent<Wall>();
		wall.BallHitWall += new Wall.BallHitWallDelegate(WallHit);
		wall.gameObject.renderer.enabled = false;
		
		//Instantiation of visualobject
		if (wall.visualPref != null) {
			wall.visualPref = (GameObject)Instantiate(wall.visualPref, wall.transform.position, Quaternion.identity);
			wall.visualPref.transform.parent = wall.transform.parent.transform;//Move it to belong to Walls
			wall.visualPref.transform.localScale = wall.visualObjectScale;	

			StarVisual visual = wall.visualPref.GetComponent<StarVisual>();
			if (visual) {
				visual.SetMode(wall.starMode);
				visual.StarLitEffect = wall.wallHitEffect;
			}
		}
	}
	
	public override List<GameObject> GetTargets() {
		return walls;
	}
}
