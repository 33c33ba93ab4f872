/*
 * Menu item whose Initialize copies identity, enabled state, text and font size into its fields
 * and hides the info object for empty text.
 */
using UnityEngine;

public class EpisodeItem3D : MenuItem3D {
	
	public GameObject infoObject;
	
	public EpisodeItem3D()
	{
		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void Initialize(GameObject newMesh, byte id, bool itemEnabled, string text, int fontSize)
	{
		this.id = id;
		this.itemEnabled = itemEnabled;
		levelText = text;
		textSize = fontSize;
		// Skipped when no info object is assigned; non-empty text leaves the renderer as it was.
		if(infoObject)
		{
			//Sign
			if(levelText == string.Empty)
				infoObject.renderer.enabled = false;
		}
	}
}
