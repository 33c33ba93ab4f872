/*
 * Declares an empty MonoBehaviour component that adds no fields, methods or behavior.
 */
using UnityEngine;

public class EpisodeSelectionMenu : MonoBehaviour {
	
}
