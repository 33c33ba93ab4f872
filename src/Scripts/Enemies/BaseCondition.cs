using UnityEngine;

public class BaseCondition : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		this.enabled = false;
	}

	public void SetEnabled(bool enabled) {
		this.enabled = enabled;
	}
}
