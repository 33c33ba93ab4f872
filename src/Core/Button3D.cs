/*
 * Unity component holding an integer identifier, set through the Id property or the private
 * Initialize.
 */
using UnityEngine;

public class Button3D : MonoBehaviour {
	
	int id;
	
	public Button3D()
	{
		
	}
	
	public int Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}
	
	 void Initialize(int newId)
	{
		id = newId;
	}
	
	
	// Use this for initialization
	void Start () {
		
	}
}
