using UnityEngine;

public class DontGoThroughThings : MonoBehaviour {
	

	// Use this for initialization
	void Awake () {
		Debug.LogError("DontGoThroughThings depricated!");
	}
}
