using UnityEngine;

public class MenuItem3D : MonoBehaviour {
	
	// Id for this menu item
	protected byte id;
	// Is this item clickable?
	protected bool itemEnabled;
	
	// Level number text, possibly textmesh
	protected string levelText;
	protected int textSize = 12;
	
	public byte Id {
		get { return id; }
		set { id = value; }
	}

	public bool ItemEnabled {
		get { return itemEnabled; }
		set { itemEnabled = value; }
	}
	
	public string LevelText {
		get { return levelText; }
		set { levelText = value; }
	}
	
	public int TextSize {
		get { return textSize; }
		set { textSize = value; }
	}

	public bool isEnabled() {
		return itemEnabled;
	}
	
}
