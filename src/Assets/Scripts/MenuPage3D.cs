/*
 * Lays out one page of menu items in a grid centred on the origin of the X/Z plane, and keeps
 * those items in menuItems row by row. Pages built with Initialize can hold empty placeholders.
 * InitializeMenuItems swaps these for real items, taken from GameController's pool or instantiated
 * from menuObject, and ClearMenuItems returns the real items to the pool and puts placeholders
 * back at the same positions. Episode pages built with InitializeEpisode instead borrow shared
 * objects from LCSlidingMenuBase3D.episodeIcons, set useCustomItems, and only unparent them on
 * clearing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuPage3D : MonoBehaviour {
	private int rows;
	private int columns;
	private int items;
	public List<GameObject> menuItems = new List<GameObject>();
	private GameObject menuObject;
	public bool useCustomItems = false;
	
	public int Rows { get { return rows; } }
	public int Columns { get { return columns; } }
	
	/// <summary>
	/// Fills the grid row by row and stops once items objects exist, so the last row can be short
	/// and a count above rows * columns is capped. Cell centres are x = -W/2 + w/2 + w*c and z =
	/// H/2 - h/2 - h*r; for a page 4 wide with 2 columns, the x values are -1 and 1.
	/// </summary>
	public void Initialize(int rows, int columns, int items, GameObject menuObject, float scale, Vector2 pageSize, bool instantiate) {
		this.rows = rows;
		this.columns = columns;
		this.items = items;
		this.menuObject = menuObject;
		
		int i = 0;
		
		float itemWidth = pageSize.x / columns;
		float itemHeight = pageSize.y / rows;
		for (int r = 0; r < rows; r++) {
			if (i >= items) break;
			for (int c = 0; c < columns; c++) {
				if (i >= items) break;
				
				Vector3 pos = new Vector3(-pageSize.x * 0.5f + itemWidth * 0.5f + itemWidth * c, 0, pageSize.y * 0.5f - itemHeight * 0.5f - itemHeight * r);
				
				GameObject newItem;
				
				// With instantiate false, only an empty placeholder is made; it keeps the position
				// for InitializeMenuItems to fill later.
				if (instantiate) {
				newItem = GameController.GetMenuObject();
				
				if (newItem == null) {
				newItem = Instantiate(menuObject, pos, Quaternion.identity) as GameObject;
				}
				
				// A pooled object keeps its old position, so the position is set again here.
				newItem.transform.position = pos;
				}
				else {
					newItem = new GameObject("dummy item");
					newItem.transform.position = pos;
					newItem.transform.rotation = Quaternion.identity;
				}
				
				newItem.transform.parent = gameObject.transform;
				menuItems.Add(newItem);
				i++;
			}
		}
	}
	
	public void InitializeEpisode(int rows, int columns, int items, float scale, Vector2 pageSize, bool visibleAtStart, int firstItemId) {
		useCustomItems = true;
		
		this.rows = rows;
		this.columns = columns;
		this.items = items;
		
		menuObject = null;
		
		int i = 0;
		
		float itemWidth = pageSize.x / columns;
		float itemHeight = pageSize.y / rows;
		for (int r = 0; r < rows; r++) {
			if (i >= items) break;
			for (int c = 0; c < columns; c++) {
				if (i >= items) break;
				
				Vector3 pos = new Vector3(-pageSize.x * 0.5f + itemWidth * 0.5f + itemWidth * c, 0, pageSize.y * 0.5f - itemHeight * 0.5f - itemHeight * r);
				
				// Icons are indexed by firstItemId + c. When the list is too short, the cell stays
				// empty and i is not advanced.
				if (LCSlidingMenuBase3D.episodeIcons.Count > firstItemId + c) {
				GameObject newItem = LCSlidingMenuBase3D.episodeIcons[firstItemId + c];
				
				newItem.transform.position = pos;
				
				newItem.transform.rotation = Quaternion.identity;
				
				newItem.transform.parent = gameObject.transform;
				menuItems.Add(newItem);
				
				i++;
				if (visibleAtStart) newItem.SetActiveRecursively(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Relies on menuItems holding placeholders in the same row-major order as Initialize, because
	/// each new item copies the position at r * columns + c. Does nothing for episode pages.
	/// </summary>
	public void InitializeMenuItems() {
		if (!useCustomItems) {
		List<GameObject> newItems = new List<GameObject>();
		int i = 0;
		for (int r = 0; r < rows; r++) {
			if (i >= items) break;
			for (int c = 0; c < columns; c++) {
				if (i >= items) break;
				
				GameObject newItem;
				newItem = GameController.GetMenuObject();
				
				if (newItem == null) {
				newItem = Instantiate(menuObject) as GameObject;
				}
				
				newItem.transform.parent = gameObject.transform;
				newItems.Add(newItem);
				i++;
				newItem.transform.position = menuItems[r * columns + c].transform.position;
			}
		}
		
		// The placeholders are destroyed only after every new item has copied its position from
		// them.
		for (int i2 = 0; i2 < menuItems.Count; i2++) {
			Destroy(menuItems[i2]);
		}
		
		menuItems = newItems;
		}
	}
	
	public void ClearMenuItems() {
		if (!useCustomItems) {
		for (int i = 0; i < menuItems.Count; i++) {
			// Each real item goes back to the pool, and an empty placeholder at its position takes
			// its slot, so a later InitializeMenuItems can rebuild the page.
			GameController.AddMenuObject(menuItems[i]);
			
			GameObject newItem = new GameObject("dummy item");
			newItem.transform.position = menuItems[i].transform.position;
			newItem.transform.parent = gameObject.transform;
			menuItems[i] = newItem;
		}
		}
		else {
			for (int i = 0; i < menuItems.Count; i++) {
				// Episode icons belong to the shared list, so they are only detached, not pooled
				// or destroyed.
				menuItems[i].transform.parent = null;
			}
		}
	}
	
	public void AnimateScroll(Vector3 centerPos){
	}
	
	// The page plane's mesh instance does not go with the page by itself
	void OnDestroy() {
		Destroy(GetComponent<MeshFilter>().sharedMesh);
	}
}
