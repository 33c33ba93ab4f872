using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

// LevelSelectionMenu Class, advanced level grid. Unique sliding cavnas. Only 1 page for now
// subclass: LCSlidingMenuBase3D
public class LevelSelectionMenu3D : LCSlidingMenuBase3D {

	private const int	levelItemsPerPage = 15;	// 15 items between 2 edges -5 tooo many, -1 too few
	
	/// <summary>
	/// Static, so the list is fetched once and shared by every instance of this menu. Later
	/// AwakeMenu calls skip the lookup.
	/// </summary>
	private static LevelList levelList = null;
	private MenuMover	mover;
	private int			currentPath;
	private int			selectedLevel;
	private bool		backToEpisodes;
	public Texture2D 	defaultLevels1Icon;
	/// <summary>
	/// Static guard, so startMenuItems is registered with GameController only once, however often
	/// the menu is awakened.
	/// </summary>
	public static bool	menuItemsCreated;
	private GameObject	menuSongGo;
	private List<GameObject> startMenuItems = new List<GameObject>();

	// For rotating stars
	private float 	rotTime = 0f;
	private List<Transform> rotatingStars = new List<Transform>();
	private Vector3 scaleStart = new Vector3(2.2f, 2.2f, 2.2f);
	private Vector3 scaleVariance = new Vector3(0.25f, 0.25f, 0.25f);


	// Page, Back button
	private int 	fontSize = 18;	
	private Vector3 pageFinalPos;		// Finscale in parent (LCSlidingMenuBase3D)
	private Vector3 pageFinalScale = new Vector3(0.38f, 0.38f, 0.38f);
	private Vector3 backFinalPos; 		// Ditto
	private Vector3 backFinalScale = new Vector3(0.15f, 0.15f, 0.15f);
	private Vector3 pageFinalTweenFromPos; 	
	private float 	fadeTime = 0f;
	private float 	fadeInFactor = 2.0f;


	protected override void AwakeMenu() {
		GameController.GetSocialHUD().HideButtons();
	
		menuType = GameController.TargetMenu.Levels;
		// This menu can skip a level
		canSkipLevel = true;
		
		// Start menu is enabled in the beginning (ep. selection)
		enabled = GameController.targetMenu == GameController.TargetMenu.Levels;
		
		backToEpisodes = false;
		
		// Found levellist, if not found pull in (should be found on AndroidGlobal)
		if (!levelList) {
			levelList = GameController.GetLevelList();
			if (!levelList) {
				Debug.LogError("No levellist!");
			}
		}

		// Find mover (for cam pos)
		if (!mover) {
			mover = GameObject.Find("BG").GetComponent<MenuMover>();	
			if (!mover) {
				Debug.LogError("No menu mover!");
			}
		}
		
		// Set page from default
		if (levelList) {
			// Integer division turns the stored level index into a page. Index 17 gives page 1.
			// PageChanged stores page*15, so page 1 is saved as 15 and reads back as page 1.
			prevViewedPage = (levelList.GetPrevLevelIndex(levelList.currentPath) / levelItemsPerPage);
		}
		
		// Others
		backButtonScale = 0.4f;	// Different for the 3D version!
		backButtonHeight = -9f;
		menuMarginButton = 3f; // 3D version, 2
	
		// Add buttons the layout
		if (!menuItemsCreated) {
			GameController.AddMenuObjectList(startMenuItems);
			menuItemsCreated = true;
		}	
		
		menuSongGo = GameObject.Find("MenuSong");
	}
	
	// Crucial, inherited for creating items at start
	protected override void CreateItems() {
		if (levelList) {
			menuPos = GetMenuPos();
			currentPath = levelList.currentPath;	// Current world (star path)

			// 15/5 = 3 rows of 5 columns, which matches the 15 items per page. The grid uses the
			// full width and 85% of the screen height.
			CreatePages(levelItemsPerPage/5, 5, levelList.GetNumLevels(currentPath), 0.55f, new Rect(0, 0, Screen.width, Screen.height * 0.85f));
		} else {
			Debug.LogError("CreatePageRows, no levellist");
		}
		
		// Extra settings
		rotatingStars.Clear();
		
		for (int i = 0; i < pagesList.Count; i++) {
			// Hide all menu items before fade in
			if (pagesList[i] != null) {
				MenuPage3D page = pagesList[i].GetComponent<MenuPage3D>();
				page.transform.localScale = Vector3.zero;
				
				
				// Even and odd paths start the slide-in from different offsets. These positions
				// depend only on menuPos, so each page iteration writes the same values.
				if (levelList.currentPath % 2 == 0) {
					pageFinalTweenFromPos = menuPos.position + new Vector3(0.75f, -12f, -2);
				} else {
					pageFinalTweenFromPos = menuPos.position + new Vector3(-0.25f, -12f, -1.5f);	
				}
				pageFinalPos = menuPos.position + new Vector3(0, -8f, 1.25f);
				
				// Back button
				backButtonObject.transform.localScale = Vector3.zero;
				backFinalPos = menuPos.position + new Vector3(0, -6f, -2.5f); 
				
				// Rotating stars
				for (int j = 0; j < page.menuItems.Count; j++) {
					LevelItem3D li = page.menuItems[j].GetComponent<LevelItem3D>();
					if (li) {
						// Every level item has three stars. All of them are collected so
						// UpdateChild can pulse them together.
						this.rotatingStars.Add(li.starObject1.transform);
						this.rotatingStars.Add(li.starObject2.transform);
						this.rotatingStars.Add(li.starObject3.transform);
					}
				}
			}	
		}
		
		// Reset star scales
		for (int i = 0; i < this.rotatingStars.Count; i++) {
			this.rotatingStars[i].localScale = scaleStart;
		}
	}
	
	// Called when back button is pressed
	protected override void BackButtonPressed() {
		GameController.PlayClick();
		fadeOut = true;
		backToEpisodes = true;
		backButtonObject.transform.localScale = Vector3.zero;		// Set it to zero in touch - wont be otherwise
		MenuMover.menuDirection = MenuMover.MenuDirection.toEpisode;
	}
	
	// Called when a grid button is pressed
	protected override void ButtonPressed(int id) {
		// Once a fade-out has started, further presses are ignored, so selectedLevel keeps the
		// first choice.
		if (fadeOut) {
			return;		// wait currents to complete
		}
		
		GameController.PlayClick();
		selectedLevel = id;
		fadeOut = true;
		
		if (levelList) {
			// TuneDownMenuVolume only lowers the volume while menuDirection is toGame. Otherwise
			// it cancels itself.
			if (levelList.currentPath == 0 && id == 0) {
				// if start level, then tune down music volume
				InvokeRepeating("TuneDownMenuVolume", 0.1f, 0.1f);
			}		
		}
	}
	
	// Called when grid changes page
	protected override void PageChanged(int newPageNumber) {
		if (levelList) {
			levelList.SetPrevLevelIndex(levelList.currentPath, newPageNumber * levelItemsPerPage);
		}
	}
	
	protected override string GetGridItemText(int index) {
		// The label is 1-based. Invariant culture keeps the digits independent of the device
		// locale.
		return (index+1).ToString(CultureInfo.InvariantCulture);
	}
	protected override string GetGridItemDebugText(int index) {
		// Do not reveal on Lite
		if (!GameController.unlocked) {
			return string.Empty;
		}
		
		if (levelList) {
			// If lastlevel is completed, then next level is unlocked
			return levelList.GetLevelName(currentPath, index);
		} else {
			return string.Empty;	
		}
	}
	protected override int GetNumStars(int index) {
		return DataStorage.GetLevelValue(currentPath, index);
	}
	protected override bool GetEnabled(int index) {
		// Lite
		if (GameController.unlocked) {
			return true;
		}

		// Foken lite
		int prevNumStars;
		// Unless the game is unlocked, level N is enabled only when level N-1 has a stored value
		// other than -1. Level 0 is always enabled.
		if (index == 0) {
			prevNumStars = DataStorage.GetLevelValue(currentPath, index);	// Always self, cant be locked
		} else {
			prevNumStars = DataStorage.GetLevelValue(currentPath, index-1);	// Ask prev
		}
		if (index == 0 || prevNumStars != -1) {
			return true;
		} else {
			return false;
		}	
	}
	protected override Texture2D GetBlipTexture() {
		return defaultLevels1Icon;
	}
	protected override int GetGridItemFontSize() {
		return fontSize;
	}
	
   	// Update child
	protected override void UpdateChild() {
		// Controls for Xperia PLAY
		if (LevelList.isSonyXperia) {
			if (LevelList.isSlideOpen()) { // PSP Go
				XperiaControls();	
			} else {
				ResetSelectedScale();
			}
			
			// Android only
			if (Input.GetKeyUp(KeyCode.Escape)) {
				BackButtonPressed();
			}
		}
			
		// Update the rotating target star scale
		rotTime += Time.deltaTime;
		float sinus = Mathf.Sin(rotTime*2.5f);
		for (int i = 0; i < this.rotatingStars.Count; i++) {
			// sin ranges from -1 to 1, so the scale swings between 2.075 and 2.325 (2.2 ± 0.125).
			// One cycle takes about 2.5 s (2π/2.5).
			this.rotatingStars[i].localScale = this.scaleStart + (this.scaleVariance * sinus * 0.5f);	
		}
		
		
		if (fadeIn) {
			MenuMover.menuDirection = MenuMover.MenuDirection.toLevel;	
		}
		if (fadeOut) {
			// Handle fadeout
			if (backToEpisodes) {
				GameController.ActivateMenu(GameController.TargetMenu.Episodes);
				MenuMover.menuDirection = MenuMover.MenuDirection.toEpisode;
			} else {
				if (levelList) {
					// Load the level (world)
					Invoke("ChangeLevel", 1.0f);	// 1 sec cut-scene
					InvokeRepeating("TuneDownMenuVolume", 0.1f, 0.1f);
					MenuMover.menuDirection = MenuMover.MenuDirection.toGame;
				}
			}
		}
		
	}

	/// <summary>
	/// Xperia navigation state. The grid is 5 columns by 3 rows, and row 3 stands for the back
	/// button.
	/// </summary>
	private int x_selectedItem = 0;
	private int x_lastSelectedItem = 0;	
	private int x_col = 0;
	private int x_row = 0;	
	private bool x_backButtonOpen = false;	
	
	private Vector3 x_originalScale = Vector3.zero;	
	private float x_scale = 1.25f;	
	private float x_backScale = 1.2f;	

	private void XperiaControls() {
		if (!fadeOut) {
			// Horisontal
			if (Input.GetKeyUp(KeyCode.LeftArrow) && !x_backButtonOpen) {
				x_col--;
				if (x_col < 0) {
					x_col = 0; 
				}
			} else if (Input.GetKeyUp(KeyCode.RightArrow) && !x_backButtonOpen) {
				x_col++;
				if (x_col > 4) {
					x_col = 4; 
				}
			}
			
			// Vertical
			if (Input.GetKeyUp(KeyCode.UpArrow)) {
				x_row--;
				if (x_row < 0) {
					x_row = 0; 
				}
			} else if (Input.GetKeyUp(KeyCode.DownArrow)) {
				x_row++;
				if (x_row > 3) {
					x_row = 3; 
				}
			}
			
			// Calculate
			x_selectedItem = ((Mathf.Clamp(x_row, 0, 2))*5) + x_col;
			
			// Back button
			if (x_row == 3 && !x_backButtonOpen) {
				x_backButtonOpen = true;
				x_menuItemList.menuItems[x_selectedItem].transform.localScale = x_originalScale;
				backButtonObject.transform.GetChild(0).localScale = Vector3.one * x_backScale;
			} else if (x_row != 3 && x_backButtonOpen) {
				x_backButtonOpen = false;
				x_menuItemList.menuItems[x_selectedItem].transform.localScale = x_originalScale * x_scale;
				backButtonObject.transform.GetChild(0).localScale = Vector3.one;
			}
			
			// Scale
			if (x_originalScale == Vector3.zero) {
				x_originalScale = x_menuItemList.menuItems[x_selectedItem].transform.localScale;
				if (x_backButtonOpen) {
					backButtonObject.transform.GetChild(0).localScale = Vector3.one * x_backScale;
				} else {
					x_menuItemList.menuItems[x_selectedItem].transform.localScale = x_originalScale * x_scale;
				}
			} else if (x_selectedItem != x_lastSelectedItem && !x_backButtonOpen) {
				// Reset the last one
				x_menuItemList.menuItems[x_lastSelectedItem].transform.localScale = x_originalScale;
				
				// Get the new original scale, then zoom it
				x_originalScale = x_menuItemList.menuItems[x_selectedItem].transform.localScale;
				x_menuItemList.menuItems[x_selectedItem].transform.localScale = x_originalScale * x_scale;
				
				x_lastSelectedItem = x_selectedItem;
			}
			
			// Button a for hit
			if (Input.GetKeyUp("joystick button 0")) {
				if (x_backButtonOpen) {
					ResetSelectedScale();
					
					// Navigation returns to the top-left item so the next visit starts from a
					// known state.
					x_backButtonOpen = false;
					x_row = 0;
					x_col = 0;
					x_selectedItem = 0;
					x_lastSelectedItem = 0;
					BackButtonPressed();
				} else {
					// Locked items ignore the press.
					if (x_menuItemList.menuItems[x_selectedItem].GetComponent<MenuItem3D>().isEnabled()) {
						ButtonPressed(x_selectedItem);
					}
				}
			}
			
			// Button back
			if (Input.GetKeyUp("joystick button 3")) {
				BackButtonPressed();
				
			}
		}
		
	}
	
	private void ResetSelectedScale() {
		// Does nothing when no item is highlighted.
		if (x_originalScale != Vector3.zero) {
			if (x_backButtonOpen) {
				backButtonObject.transform.GetChild(0).localScale = Vector3.one;
			} else {
				x_menuItemList.menuItems[x_selectedItem].transform.localScale = x_originalScale;
			}
			// Reset to default
			x_originalScale = Vector3.zero;
		}
	}
	
	private void TuneDownMenuVolume() {
		// Steps of 0.1 every 0.1 s take a full volume to zero in about 1 s, the same as
		// ChangeLevel's delay. The ramp stops when the direction changes, the volume reaches zero
		// or the song object is gone.
		if (MenuMover.menuDirection == MenuMover.MenuDirection.toGame && menuSongGo && menuSongGo.audio.volume > 0f) {
			menuSongGo.audio.volume -= 0.1f;
		} else {
			CancelInvoke("TuneDownMenuVolume");
		}
	}
	
	private Transform GetMenuPos() {
		if (levelList && mover) {		
			// One camera anchor per path, indexed by currentPath.
			return mover.CamLevelPositions[levelList.currentPath];
		} else {
			Debug.LogError("Cant find menu position: LevelList or MenuMover missing!");
		}
		return null;
	}
	
	protected override void FadeIn() {
		// With factor 2 the tween finishes in 0.5 s. Clamp01 yields exactly 1, so the equality
		// test below is reliable.
		fadeTime += Time.deltaTime * fadeInFactor;
		fadeTime = Mathf.Clamp01(fadeTime);
		
		MenuPage3D mp = pagesList[0].GetComponent<MenuPage3D>();
		mp.transform.localScale = Vector3.Lerp(Vector3.zero, pageFinalScale, fadeTime);
		mp.transform.position = Vector3.Lerp(pageFinalTweenFromPos, pageFinalPos, fadeTime);
		
		// Back button
		backButtonObject.transform.localScale = Vector3.Lerp(Vector3.zero, backFinalScale, fadeTime);
		backButtonObject.transform.position = Vector3.Lerp(pageFinalTweenFromPos, backFinalPos, fadeTime);

		if (fadeTime == 1.0f) {
			// Add something that collides so we dont fall

			if (!mp.collider) {
				// The blocker reuses the page mesh at twice the size, one unit below the page.
				// Parenting it to the page makes it move with the page.
				GameObject cbClone = new GameObject("ClickBlocker");
				MeshCollider cbTemp = cbClone.AddComponent<MeshCollider>();
				cbTemp.sharedMesh = mp.GetComponent<MeshFilter>().mesh;
				cbClone.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
				cbClone.transform.position = mp.transform.position + (mp.transform.up * -1.0f);
				cbClone.transform.parent = mp.transform;
			}	
			
			// Reset so a following fade-out starts from zero.
			fadeTime = 0;
			fadeIn = false;
			
			// Sucks here, but will duplicately inivoke otherwise
			CancelInvoke("DisableMe");
		}
	}
	
	protected override void FadeOut() {
		// Called when level items are to fade out

		// Dont fade if we enter the game
		
		if (MenuMover.menuDirection == MenuMover.MenuDirection.toNone) {
			// toNone removes the page at once and toLevel cancels the fade-out. toGame does
			// nothing here, so the page stays visible during the cut-scene delay.
			DisableMe();
		} else if (MenuMover.menuDirection == MenuMover.MenuDirection.toLevel) {
			// From episode
			fadeOut = false;
		} else if (MenuMover.menuDirection == MenuMover.MenuDirection.toEpisode) {
			// To episode
			fadeTime += Time.deltaTime * fadeInFactor;
			fadeTime = Mathf.Clamp01(fadeTime);
			
			MenuPage3D mp = pagesList[0].GetComponent<MenuPage3D>();
			mp.transform.localScale = Vector3.Lerp(pageFinalScale, Vector3.zero, fadeTime);
			mp.transform.position = Vector3.Lerp(pageFinalPos, pageFinalTweenFromPos, fadeTime);
			
			// Back button
			backButtonObject.transform.localScale = Vector3.Lerp(backFinalScale, Vector3.zero, fadeTime);
			backButtonObject.transform.position = Vector3.Lerp(backFinalPos, pageFinalTweenFromPos, fadeTime);
			
			if (fadeTime == 1.0f) {
				DisableMe();
			}
		}
	}
	
	private void ResetLerpedValues() {
		fadeTime = 0;
		MenuPage3D mp = pagesList[0].GetComponent<MenuPage3D>();
		mp.transform.localScale = new Vector3(1f, 1f, 1f);
		mp.transform.position = pageFinalPos;
	}

	private void DisableMe() {
		ResetLerpedValues();
		
		// Remove the pool (blip only, others are done in there
		RemoveBlipIconsList();
		// Remove this page
		RemovePreviousPageItems(currentPage, true);
		
		// Disable self
		enabled = false;
	}
	
	private void ChangeLevel() {
		CancelInvoke("TuneDownMenuVolume");
		// Drops the duplicate ChangeLevel calls that UpdateChild queued on earlier frames.
		CancelInvoke("ChangeLevel");
		
		if (levelList) {
			// Remove pooled objects and clear list(no more dupes)
			GameController.ClearMenuObjectPool();
			GameController.ClearMenuBlipObjectPool();
			
			// Hide episodes
			for (int i = 0; i < LCSlidingMenuBase3D.episodeIcons.Count; i++) {
				Destroy(LCSlidingMenuBase3D.episodeIcons[i]);
			}
			// Clear and clean it
			LCSlidingMenuBase3D.episodeIcons.Clear();
			
			
			// Disable menusong etc (handled in level selection)
			CutSceneFinale css = this.gameObject.GetComponent<CutSceneFinale>();
			css.enabled = true;
			css.Initialize(currentPath, selectedLevel);
		
			// Disable self	
			enabled = false;
		}
	}	
}
