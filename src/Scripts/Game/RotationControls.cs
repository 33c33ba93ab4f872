using UnityEngine;

/// <summary>
/// Dragging turns the level. Input waits for WormHoleDestroyedHandler, and the first press starts
/// the level.
/// </summary>
public class RotationControls : MonoBehaviour
{
	// Private variables
	
	private const float ROTATION_SPEED = 180.0f; // degrees for a drag across the whole screen width
	private bool inputReady = false;
	private bool levelStarted = false;
	private bool dragging = false;
	private float lastMouseX = 0;
	private Transform areaPivot = null;
	
	// Update is called once per frame
	void Update ()
	{
		// Wait for the worm hole to go
		if (!inputReady || !LCSceneBase.ReceiveInput) {
			// Clears the drag so a press held through the block does not resume turning.
			dragging = false;
			return;
		}
		
		if (pressStarted ()) {
			dragging = true;
			// The first drag delta is taken from the press point, not from a stale position.
			lastMouseX = Input.mousePosition.x;
			// The first press starts the level
			if (!levelStarted) {
				levelStarted = true;
				GetComponent<GameController> ().StartLevel ();
			}
		} else if (dragging && pressHeld ()) {
			float deltaX = dragDeltaX ();
			if (deltaX != 0) {
				TurnLevel (deltaX);
			}
		} else {
			dragging = false;
		}
	}
	
	// Private functions
	
	// Turns the level about the vertical axis through the pivot
	private void TurnLevel (float deltaX)
	{
		GameObject level = GameController.getLevel ();
		if (level) {
			// Once BallAreaChange has given an area pivot, it wins over the level pivot.
			Vector3 pivot = areaPivot ? areaPivot.position : GameController.getPivot ();
			// A drag across the full width turns 180 degrees. 100 px on an 800 px screen gives
			// -22.5 degrees, and dragging right gives a negative angle.
			level.transform.RotateAround (pivot, Vector3.up, -deltaX / Screen.width * ROTATION_SPEED);
			Ball.verifyBallPositions ();
		}
	}
	
	private bool pressStarted ()
	{
		// Touch not game
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				return (touch.phase == TouchPhase.Began);
			}
			return false;
		}
		return Input.GetMouseButtonDown(0);
	}
	
	private bool pressHeld ()
	{
		// Touch not game
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			return (Input.touchCount > 0);
		}
		return Input.GetMouseButton(0);
	}
	
	// Sideways movement of the held press since the last frame, in pixels
	private float dragDeltaX ()
	{
		// Touch not game
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			// On touch the delta comes from touch 0 only in the Moved phase, and lastMouseX is not
			// used.
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved) {
				return touch.deltaPosition.x;
			}
			return 0;
		}
		float deltaX = Input.mousePosition.x - lastMouseX;
		lastMouseX = Input.mousePosition.x;
		return deltaX;
	}
	
	private void WormHoleDestroyedHandler ()
	{
		Camera.main.SendMessage ("EnableInput");
		inputReady = true;
	}
	
	// Sent by AreaTrigger when the ball enters an area
	private void BallAreaChange (GameObject area)
	{
		areaPivot = area.GetComponent<AreaTrigger> ().pivot;
	}
}
