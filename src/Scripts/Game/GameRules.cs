/*
 * Holds one level's rules. On Awake it reads the current path and level, adjusts the star
 * thresholds, collects numbered goals under Goals/Path0 and enables only the first. Goals run in
 * sequence: a completed goal is disabled and unsubscribed, and the next one is subscribed and
 * enabled. After the last goal the level is scored, the result is stored, and a completion menu
 * message is sent. A failure raises LevelEnded(true), destroys the balls and sends the failed-menu
 * message. Goal hits raise the hit limit and fire TargetHit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class GameRules : MonoBehaviour {
	// Private variables
	
	int levelPath;
	int levelNumber;
	/// <summary>
	/// Index of the active goal in goals; it reaches goals.Count once the last goal is done.
	/// </summary>
	int nextGoal = 0;
	List<GameObject> goals;
	LevelList levelList;
	int levelStars = 0;
	/// <summary>
	/// Set to true only by LevelCompleted when a new best hit count is stored.
	/// </summary>
	public bool newRecord = false;

	// Public variables

	public delegate void LevelEndedDelegate(bool failed);	
	public event LevelEndedDelegate LevelEnded;

	public delegate void TargetHitDelegate(Wall target);	
	public event TargetHitDelegate TargetHit;

	public int LevelPath {
		get { return levelPath; }
	}
	public int LevelNumber {
		get { return levelNumber; }
	}

	public int LevelStars {
		get { return this.levelStars; }
	}

	// GameRules extra values.

	public int hitTargetPlatinum = 10; //Hit count to get Platinum.
	public int hitTargetGold = 25; //Hit count to get Gold.
	public int hitTargetSilver = 40; // Hit count to get Silver.
	public int hitLimit = 80; // Hit count to get bronze. Above this -> fail.

	public List<AudioClip> fanfareClips;

	public BaseGoal CurrentGoal {
		get {
			// Null once every goal has been completed.
			if (goals.Count > nextGoal) {
				return goals[nextGoal].GetComponent<BaseGoal>();
			} else {
				return null;
			}
		}
	}
	
	void Awake () {
		// get all goals
		goals = new List<GameObject>();

		levelList = GameController.GetLevelList ();
		if (levelList) {
			levelPath = levelList.currentPath;
			levelNumber = levelList.currentLevel;

			// Set GameRules based on level (Designed level overrides here.)
			if (!GameController.liteVersion) {
				//Full version
				switch (levelPath) {
				// Each path raises every threshold a little. With path 0 the defaults become 11,
				// 26, 41 and 81.
				case 0: // Blue Swirl
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 1;
					hitLimit += 1;
					break;
				case 1: // Green Swirl
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 1;
					hitLimit += 2;
					break;
				case 2:// Red Swirl
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 2;
					hitLimit += 4;
					break;
				case 3: // Kiddy Maze
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 2;
					hitLimit += 4;
					break;
				case 4: // Easy Golf
					hitTargetPlatinum += 1;
					hitTargetGold += 2;
					hitTargetSilver += 3;
					hitLimit += 5;
					break;
				case 5: // Car Track
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 2;
					hitLimit += 4;
					break;
				case 6: // Grand Design
					hitTargetPlatinum += 2;
					hitTargetGold += 4;
					hitTargetSilver += 8;
					hitLimit += 15;
					// This path also scales with the level number: level 3 gives 80 + 15 + 4 = 99
					// as the hit limit.
					hitLimit += levelNumber + 1; // hit limit = last levelnumber 
					break;
				}
			} 
			//Lite Version
			else {
				// The lite build chooses by level number instead of path; levels not listed keep
				// the default thresholds.
				if (levelNumber==0 || levelNumber==1 || levelNumber==3 || levelNumber==5 || levelNumber==10){
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 1;
					hitLimit += 1;
				}
				else if (levelNumber==4 || levelNumber==12){
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 1;
					hitLimit += 2;
				}
				else if (levelNumber==2 || levelNumber==9 || levelNumber==11){
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 2;
					hitLimit += 4;
				}
				else if (levelNumber==13){
					hitTargetPlatinum += 1;
					hitTargetGold += 2;
					hitTargetSilver += 3;
					hitLimit += 5;
				}
				else if (levelNumber==6 || levelNumber==8){
					hitTargetPlatinum += 1;
					hitTargetGold += 1;
					hitTargetSilver += 2;
					hitLimit += 4;
				}
				
				else if (levelNumber==14 || levelNumber==7){
					hitTargetPlatinum += 1; //Hit count to get Platinum.
					hitTargetGold += 1; //Hit count to get Gold.
					hitTargetSilver += 1; // Hit count to get Silver.
					hitLimit += 1; // Hit count to get bronze. Above this -> fail.
				}
			}
		} else {
			Debug.LogError ("Could not find LevelList");
		}
	
		GameObject goalGo = GameObject.Find ("Goals");
		if (goalGo) {
			// Assume path 0
			Transform path0 = goalGo.transform.Find("Path0");
			if (path0) {
				for (int i = 0; i < path0.childCount; ++i) {
					// Children are looked up by the names "0" up to childCount - 1, so goal order
					// follows those names, not sibling order. With children "0" and "2",
					// childCount is 2, only "0" is found, and "2" is left out.
					Transform childGo =  path0.Find(i.ToString(CultureInfo.InvariantCulture));
					if (childGo) {
						goals.Add(childGo.gameObject);
						// Every goal starts disabled; only the one at nextGoal is enabled again
						// below.
						childGo.SendMessage("SetEnabled", false, SendMessageOptions.DontRequireReceiver);
					}
				}
			} else {
				Debug.LogError("Path not found");
			}
		} else {
			Debug.LogError("Goals object not found. Cannot make GameRules");
		}

		// Goal initialization
		if (goals.Count > nextGoal) {
			BaseGoal currentGoal = goals[nextGoal].GetComponent<BaseGoal>();
			if (currentGoal) {
				// Only the active goal is subscribed; StartNextGoal moves the subscription along.
				currentGoal.GoalCompleted += new BaseGoal.GoalCompletedDelegate(GoalCompleted);
				currentGoal.GoalFailed += new BaseGoal.GoalFailedDelegate(GoalFailed);
			}
			goals[nextGoal].SendMessage("SetEnabled", true, SendMessageOptions.DontRequireReceiver);
		}

		// Send level initialization ready message to HUD
		gameObject.SendMessage("GameRulesInitializedHandler", SendMessageOptions.DontRequireReceiver);
	}

	public void GoalCompleted(BaseGoal goal) {
		StartNextGoal();
	}

	public void GoalFailed(BaseGoal goal) {
		// Acts on the goal at nextGoal rather than on the goal argument.
		BaseGoal currentGoal = goals[nextGoal].GetComponent<BaseGoal>();
		if (currentGoal) {
			currentGoal.GoalCompleted -= new BaseGoal.GoalCompletedDelegate(GoalCompleted);
			currentGoal.GoalFailed -= new BaseGoal.GoalFailedDelegate(GoalFailed);	
		}
		if (LevelEnded != null) {
			LevelEnded(true);
		}
		// Destroys all balls in the scene. Should be the level start-configuration
		Ball.destroyBalls(true);
		SendMessage("ShowLevelFailedMenu");
	}

	private void StartNextGoal() {
		// Unsubscribe and disable the finished goal before advancing, so it can no longer call
		// back into this object.
		BaseGoal currentGoal = goals[nextGoal].GetComponent<BaseGoal>();
		if (currentGoal) {
			currentGoal.GoalCompleted -= new BaseGoal.GoalCompletedDelegate(GoalCompleted);
			currentGoal.GoalFailed -= new BaseGoal.GoalFailedDelegate(GoalFailed);	
		}
		goals[nextGoal].SendMessage("SetEnabled", false, SendMessageOptions.DontRequireReceiver);
		nextGoal++;
		if (goals.Count > nextGoal) {
			currentGoal = goals[nextGoal].GetComponent<BaseGoal>();
			if (currentGoal) {
				currentGoal.GoalCompleted += new BaseGoal.GoalCompletedDelegate(GoalCompleted);
				currentGoal.GoalFailed += new BaseGoal.GoalFailedDelegate(GoalFailed);	
			}
			goals[nextGoal].SendMessage("SetEnabled", true,  SendMessageOptions.DontRequireReceiver);
		} else {
			// Level completed!!!!!!
			LevelCompleted();
		}
	}

	private void LevelCompleted() {
		if (LevelEnded != null) {
			LevelEnded(false);
		}
		
		// show level score here
		levelStars = this.CalculateStars();
		// Show level completed here
		Ball.ActivateBallFinish();

		// Mark level as played
		if (DataStorage.IsLevelSkipped(levelPath, levelNumber)) {
			// A skipped level is no longer marked skipped once it has been completed.
			DataStorage.RemoveSkippedLevel(levelPath, levelNumber);
		}
		int currentValue = DataStorage.GetLevelValue(levelPath, levelNumber);
		// Stored stars only ever increase; a worse run keeps the earlier value.
		if (levelStars > currentValue) {
			DataStorage.AddLevelValue (levelPath, levelNumber, levelStars);
		}

		// Check personal best
		int best = DataStorage.GetLevelBest (levelPath, levelNumber);
		// -1 means no best is stored yet; a lower hit count counts as better.
		if (Ball.HitCount < best || best == -1) {
			DataStorage.AddLevelBest(levelPath, levelNumber, Ball.HitCount);
			newRecord = true; 
		}

		SendMessage("ShowLevelCompleteMenu");
	}

	private int CalculateStars() {
		// First way: calculate by star counters
		int stars = 0;

		int hitCount = Ball.HitCount;
		// With the path 0 thresholds of 11, 26, 41 and 81, a count of 30 fails the first two
		// checks and passes the silver one, giving 2 stars; a count of 90 gives 0.
		if (hitCount <= this.hitTargetPlatinum) {
			stars = 4;
		} else if (hitCount <= this.hitTargetGold) {
			stars = 3;
		} else if (hitCount <= this.hitTargetSilver) {
			stars = 2;
		} else if (hitCount <= this.hitLimit) {
			stars = 1;
		} else {
			stars = 0;
		}

		return stars;
	}

	public int GetPersonalBest() {
		return DataStorage.GetLevelBest (levelPath, levelNumber);
	}

	public void GoalTargetHit(Wall target, int bonusHit) {
		// Raising the limit lets a level with many goal targets still earn bronze. For example, 3
		// hits with a bonus of 2 add 6.
		hitLimit += bonusHit;
		if (TargetHit != null) {
			TargetHit(target);
		}
	}

	public void PlayFanfare() {
		if (fanfareClips.Count == 0) {
			Debug.LogError("No fanfare sounds defined!");
			return;
		}
		// Random.Range with int arguments excludes the upper bound, so any clip index can be
		// chosen.
		AudioSource.PlayClipAtPoint(fanfareClips[Random.Range(0, fanfareClips.Count)], gameObject.transform.position);
	}
}
