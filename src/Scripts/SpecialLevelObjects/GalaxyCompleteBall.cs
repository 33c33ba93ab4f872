using UnityEngine;

public class GalaxyCompleteBall : MonoBehaviour {
	// Private variables, start and update
	private GameObject ballRotator;
	// Public variables
	public float rotationSpeed = 50;
	public float rotationLenght = 25;

	// Use this for initialization
	void Start () {
		ballRotator = new GameObject ("BallRotator");
		ballRotator.transform.position = gameObject.transform.position;
		gameObject.transform.parent = ballRotator.transform;
		this.gameObject.transform.localPosition += new Vector3(0, rotationLenght, 0);
		ballRotator.transform.Rotate (Vector3.right, -10);
	}
	
	// Update is called once per frame
	void Update () {
		ballRotator.transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
	}
}
