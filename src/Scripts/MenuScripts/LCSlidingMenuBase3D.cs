/*
 * A base for paged, horizontally sliding 3D grid menus. OnEnable calls the subclass's AwakeMenu
 * and CreateItems, which is expected to call CreatePages or CreateEpisodePages. Those methods lay
 * page objects out one page width apart, fill items through the abstract getters, and add a back
 * button and one indicator blip per page. Each frame, Update runs the fade hooks, turns mouse or
 * first-touch motion into a horizontal delta for MovePages, and raycasts taps into ButtonPressed
 * or BackButtonPressed. currentPage, targetPage, pageSizeX and pagesList form the shared paging
 * state. OnDisable tears down the pages, back button and blips.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LCSlidingMenuBase3D : MonoBehaviour {
		
	// paging data
	protected int targetPage = -1;
	protected int pageCount;
	protected int selectedPath;
	protected int currentPage;
	/// <summary>
	/// OnEnable copies this into currentPage before CreateItems, so pages are built around it.
	/// </summary>
	protected int prevViewedPage = 0;

	// setup
	protected float menuDepth = 20f;
	protected float menuMarginButton = 2;
	protected float backButtonScale = 0.5f;

    protected bool fadeOut = false;

    public List<GameObject> pagesList = new List<GameObject>();
    public GameObject menuObject;
    public Transform menuPos;
	public GameObject backButton;
	protected GameObject backButtonObject;
    protected float backButtonHeight = -7;

	// draggin'
    bool dragging;
    Vector2 mousePrevInputPos;
    /// <summary>
    /// The last horizontal drag amount: pixels per frame for the mouse, or pixels per second when a
    /// touch ends. MovePages uses it as release inertia.
    /// </summary>
    float prevDeltaX;
    protected RaycastHit rayHitInfo;

    /// <summary>
    /// Set in OnEnable to 8% of screen width; for example, a 1280-pixel screen gives 102.4. It
    /// bounds how far a page moves per frame.
    /// </summary>
    float maxSlideX;
    /// <summary>
    /// The touch x position at Began. It is reset to -1 once the finger moves more than 5 pixels
    /// from it, which ends the dead zone in Update.
    /// </summary>
    float startSlideX;
    float pageSizeX;
	/// <summary>
	/// True once the current press has moved past the drag threshold. A release counts as a tap
	/// only while it is false, and a page transition can only start while it is true.
	/// </summary>
	bool pressMoved;

	// gui
    protected GUISkin skin;
	GUIStyle levelNumberStyle;
	Font font;
	
	public Material pageMaterial;
    // fade in/out
    protected bool fadeIn = true;
    protected float fadeSpeed = MenuMover.MainFadeSpeed;

    protected bool canSkipLevel = false;
	public static List<GameObject> episodeIcons;
    // blips
    public GameObject blipIcon;
    private float blipIconHeight = -11f;
    protected List<GameObject> blipIconList = new List<GameObject>();
	
	private int menuBlipItemCreateCount = 4;
	private float menuSlideSpeed = 0.08f;
	/// <summary>
	/// Static, so the blip pool is filled once across every menu instance, not once per enable.
	/// </summary>
	public static bool menuBlipItemsCreated = false;
	
	#region xperia local vars
	protected GameController.TargetMenu menuType;
	public MenuPage3D x_menuItemList;
	public List<MenuPage3D> x_epItemList;
	#endregion
	
    #region abstract methods
    protected abstract void AwakeMenu();
    protected abstract void CreateItems();
    protected abstract void ButtonPressed(int level);
    protected abstract void BackButtonPressed();
    protected abstract string GetGridItemText(int index);
    protected abstract string GetGridItemDebugText(int index);
    protected abstract int GetGridItemFontSize();
    protected abstract int GetNumStars(int index);
    protected abstract bool GetEnabled(int index);
    protected abstract Texture2D GetBlipTexture();
    protected abstract void UpdateChild();
    protected abstract void FadeIn();
    protected abstract void FadeOut();
    protected virtual void PageChanged(int newPageNumber) {}
    #endregion

    #region Awake...
	/// <summary>
	/// Items on generated pages are detached and destroyed. Custom items are detached and only
	/// deactivated so they survive, and their page is destroyed. Clearing pagesList forces the next
	/// CreatePages call to rebuild. Blips are destroyed here, not pooled, unless
	/// RemoveBlipIconsList already emptied the list.
	/// </summary>
	void OnDisable () {
		for(int i = 0; i < pagesList.Count ; i++) {
			if(pagesList[i] != null)
			{
				MenuPage3D mp = pagesList[i].GetComponent<MenuPage3D>();
				// delete unnecessary items when disabling a menu
				if (!mp.useCustomItems) {
					foreach(GameObject item in mp.menuItems)
					{
						if (item) {
							item.transform.parent = null;
							Destroy(item);
						}
					}
					// cannot delete objects directly because animations change transform.parent
					if (pagesList[i].transform.childCount <= 1) {
						// A page that still has more than one child is not destroyed here, but it
						// still drops out of pagesList when the list is cleared below.
						Destroy(pagesList[i]);
					}
				}
				// menu uses custom items, deactivate instead
				else {
					foreach(GameObject item in mp.menuItems)
					{
						if (item) {
							item.transform.parent = null;
							item.SetActiveRecursively(false);
						}
					}
					Destroy(pagesList[i]);
				}
			}
			else
			{
				Destroy(pagesList[i]);
			}
		}
		pagesList.Clear();
        if (backButtonObject) {
            Destroy(backButtonObject);
        }
        for (int i = 0; i < blipIconList.Count; i++) {
            Destroy(blipIconList[i]);
        }
        blipIconList.Clear();
	}
	
	void OnEnable() {
		if(!menuBlipItemsCreated) {
			for(int i = 0; i < menuBlipItemCreateCount; i++) {
				// The same blipIconStartList is handed to GameController once per iteration, four
				// times in all.
				EpisodeSelectionMenu3D em = Camera.main.gameObject.GetComponent<EpisodeSelectionMenu3D>();
				GameController.AddBlipObjectList(em.blipIconStartList);
			}
			menuBlipItemsCreated = true;
		}
		
        pageCount = 0;
        maxSlideX = Screen.width * menuSlideSpeed;
        fadeOut = false;
        fadeIn = true;
        // AwakeMenu runs before the skin load and before CreateItems, after the paging and fade
        // flags are reset.
        AwakeMenu();

        if (skin == null) {
            skin = Resources.Load("DefaultSkin") as GUISkin;
        }
        GUIHelper.AdjustFontSize(skin);
        currentPage = prevViewedPage;
        CreateItems();
	}

	/// <summary>
	/// rect is in screen pixels: x and height give the top-left corner, and width and y give the
	/// bottom-right. Both are projected at depth 20, so width and height act as the right and top
	/// edges. dimensions is the resulting world width (x) and depth (z) of a page.
	/// </summary>
	protected void CreatePages(int rows, int columns, int allItems, float scale, Rect rect) {
		// calculate world coordinates every time in case of screen size change
		Vector3 topLeft = Camera.main.ScreenToWorldPoint(new Vector3(rect.x, rect.height, 20f));
		Vector3 bottomRight = Camera.main.ScreenToWorldPoint(new Vector3(rect.width, rect.y, 20f));
		Vector2 dimensions = new Vector2(Mathf.Abs(topLeft.x - bottomRight.x), Mathf.Abs(topLeft.z - bottomRight.z));
		pageSizeX = dimensions.x;
		bool enabled = false;
		int numStars = 0;
		string text = string.Empty;

		// A ceiling division: 3 rows × 4 columns is 12 per page, so 30 items give 2 full pages
		// plus 1 for the remainder, 3 in all. rows × columns must not be zero.
		pageCount = allItems / (rows * columns);
		if (allItems % (rows * columns) > 0)
			pageCount ++;

		int itemsLeft = allItems;
		int curItem = 0;
		// Page objects are built only when the list is empty. The back button and blips below are
		// created on every call.
		if(pagesList.Count == 0)
		{ // page objects are not yet created
			for (int i = 0; i < pageCount; ++i) 
			{
				// create a new page
				GameObject newPage = new GameObject("3DMenuPage");
				MenuPage3D menuPageComp = newPage.AddComponent<MenuPage3D>();
				CreatePagePlane(newPage, dimensions);
				//current page (0)
				if(i == currentPage) {
					menuPageComp.Initialize(rows, columns, itemsLeft, menuObject, scale, dimensions, true);
				} else {
					menuPageComp.Initialize(rows, columns, itemsLeft, menuObject, scale, dimensions, false);
				}
				pagesList.Add(newPage);
				// page(s) not visible
				if (i == currentPage) {
					newPage.transform.position = menuPos.position + new Vector3(0, -menuDepth, menuMarginButton);
				} else if(i < currentPage) {
					newPage.transform.position = menuPos.position + new Vector3(-dimensions.x, -menuDepth, menuMarginButton);
				} else if(i > currentPage) {
					newPage.transform.position = menuPos.position + new Vector3(dimensions.x, -menuDepth, menuMarginButton);
				}

				// current page needs to have items inside
				if(i == currentPage) {
					// create menu items
					for(int j = 0; j < menuPageComp.menuItems.Count; j ++) {
						int itemIndex = curItem + j;
						enabled = GetEnabled(itemIndex);
						numStars = GetNumStars(itemIndex);
						text = GetGridItemText(itemIndex);
					    int fontSize = GetGridItemFontSize();
						menuPageComp.menuItems[j].GetComponent<LevelItem3D>().Initialize(numStars, (byte)itemIndex, enabled, text, canSkipLevel, fontSize);
					}
				}

				// itemsLeft is what MenuPage3D.Initialize receives for each page, so the last page
				// sees only the remainder.
				itemsLeft -= rows * columns;
				curItem += rows * columns;
			
				// store reference to menu for xperia hack
				if(LevelList.isSonyXperia) {
					// This is assigned on every pass, so the field ends up holding the last page
					// built.
					x_menuItemList = menuPageComp;
				}
			}
		}

        // A new back button is instantiated on each call, placed below the menu at menuDepth and
        // backButtonHeight, and scaled by backButtonScale.
        backButtonObject = (GameObject)Instantiate(backButton, new Vector3(menuPos.position.x, menuPos.position.y - menuDepth, menuPos.position.z + backButtonHeight), Quaternion.identity);
        backButtonObject.transform.localScale = new Vector3(backButtonScale, backButtonScale, backButtonScale);

        // need to create blip icons?
        if (pageCount > 1) {
            for (int i = 0; i < pageCount; i++) {
				
				// A pooled blip from GameController is reused when available; otherwise a new one
				// is instantiated.
				GameObject blipObj = GameController.GetMenuBlipObject();
				if(blipObj == null) {
					blipObj = (GameObject)Instantiate(blipIcon, Vector3.zero, Quaternion.identity);
				}
				blipObj.name = "BlipIcon"; 
                blipObj.transform.localScale = new Vector3(7, 7, 7);

                // calculate position that leaves menuMargin between icons
                float iconWidth = blipObj.renderer.bounds.size.x;
                float iconMargin = 0.1f;
                // centerX is actually the left edge of the row. For example, 3 blips of width 1
                // with a 0.1 margin span 3.2, so the left edge is menuPos.x − 1.6 and the centres
                // land at −1.1, 0 and +1.1.
                float centerX = menuPos.position.x - (pageCount * iconWidth + (pageCount - 1) * iconMargin) / 2f;
                float posX = centerX + i * iconWidth + i * iconMargin + iconWidth / 2;
                blipObj.transform.position = new Vector3(posX, menuPos.position.y - menuDepth, menuPos.position.z + blipIconHeight);
                blipObj.transform.eulerAngles = new Vector3(270, 180, 0);

                blipIconList.Add(blipObj);
            }
        }
        UpdateBlipsGUI(currentPage);
    }
	
	/// <summary>
	/// This uses the same layout as CreatePages but with EpisodeItem3D tiles. Every page's items
	/// are filled immediately rather than only the current page's, and each tile takes
	/// episodeIcons[itemIndex], so episodeIcons needs an entry for every index the pages create.
	/// Blips are created even for a single page.
	/// </summary>
	protected void CreateEpisodePages(int rows, int columns, int allItems, float scale, Rect rect) {
		// calculate world coordinates every time in case of screen size change
		Vector3 topLeft = Camera.main.ScreenToWorldPoint(new Vector3(rect.x, rect.height, 20f));
		Vector3 bottomRight = Camera.main.ScreenToWorldPoint(new Vector3(rect.width, rect.y, 20f));
		Vector2 dimensions = new Vector2(Mathf.Abs(topLeft.x - bottomRight.x), Mathf.Abs(topLeft.z - bottomRight.z));
		pageSizeX = dimensions.x;
		bool enabled = false;
		string text = string.Empty;

		pageCount = allItems / (rows * columns);
		if (allItems % (rows * columns) > 0)
			pageCount ++;

		int itemsLeft = allItems;
		int curItem = 0;
		if(pagesList.Count == 0)
		{ // page objects are not yet created
			for (int i = 0; i < pageCount; ++i) 
			{
				// create a new page
				GameObject newPage = new GameObject("3DMenuPage");
				MenuPage3D menuPageComp = newPage.AddComponent<MenuPage3D>();
				CreatePagePlane(newPage, dimensions);
				
				//current page (0)
				if(i == currentPage) {
					// curItem is passed as well, so each page knows the index of its first
					// episode.
					menuPageComp.InitializeEpisode(rows, columns, itemsLeft, scale, dimensions, true, curItem);
				} else {
					menuPageComp.InitializeEpisode(rows, columns, itemsLeft, scale, dimensions, false, curItem);
				}
				
				pagesList.Add(newPage);
				if (i == currentPage) {
					newPage.transform.position = menuPos.position + new Vector3(0, -menuDepth, menuMarginButton);
				} else if(i < currentPage) {
					newPage.transform.position = menuPos.position + new Vector3(-dimensions.x, -menuDepth, menuMarginButton);
				} else if(i > currentPage) {
					newPage.transform.position = menuPos.position + new Vector3(dimensions.x, -menuDepth, menuMarginButton);
				}

				for(int j = 0; j < menuPageComp.menuItems.Count; j ++) {
					int itemIndex = curItem + j;
					enabled = true; // episode items are always enabled
					text = GetGridItemText(itemIndex);
					int fontSize = GetGridItemFontSize();
					menuPageComp.menuItems[j].GetComponent<EpisodeItem3D>().Initialize(episodeIcons[itemIndex], (byte)itemIndex, enabled, text, fontSize);
				}

				itemsLeft -= rows * columns;
				curItem += rows * columns;
	
				if(LevelList.isSonyXperia) {
					// Every episode page is appended, so the list grows by pageCount on each
					// build.
					x_epItemList.Add(menuPageComp);
				}
			}
		}

        backButtonObject = (GameObject)Instantiate(backButton, new Vector3(menuPos.position.x, menuPos.position.y - menuDepth, menuPos.position.z + backButtonHeight), Quaternion.identity);
        backButtonObject.transform.localScale = new Vector3(backButtonScale, backButtonScale, backButtonScale);

        for (int i = 0; i < pageCount; i++) {
			GameObject blipObj = GameController.GetMenuBlipObject();
			if(blipObj == null) {
				Debug.Log ("Instantiate");
				blipObj = (GameObject)Instantiate(blipIcon, Vector3.zero, Quaternion.identity);
			}
			blipObj.name = "BlipIcon"; 
            blipObj.transform.localScale = new Vector3(7, 7, 7);

            // calculate position that leaves menuMargin between icons
            float iconWidth = blipObj.renderer.bounds.size.x;
            float iconMargin = 0.1f;
            float centerX = menuPos.position.x - (pageCount * iconWidth + (pageCount - 1) * iconMargin) / 2f;
            float posX = centerX + i * iconWidth + i * iconMargin + iconWidth / 2;
            blipObj.transform.position = new Vector3(posX, menuPos.position.y - menuDepth, menuPos.position.z + blipIconHeight);
            blipObj.transform.eulerAngles = new Vector3(270, 180, 0);

            blipIconList.Add(blipObj);
        }
        UpdateBlipsGUI(currentPage);
    }

	/// <summary>
	/// Builds a flat quad in the XZ plane, centred on the page origin, size.x wide and size.y deep,
	/// with normals facing +Y. The UVs run from -1 to 1, twice the usual 0–1 span on each axis.
	/// </summary>
	void CreatePagePlane(GameObject page, Vector2 size) {
        MeshFilter mf = page.AddComponent<MeshFilter>();
        Mesh m = mf.mesh;
        MeshRenderer mr = page.AddComponent<MeshRenderer>();
        mr.receiveShadows = false;
        mr.castShadows = false;
        mr.material = pageMaterial;

		m.vertices = new Vector3[] {
			new Vector3(size.x / 2, 0, -size.y / 2),
			new Vector3(-size.x / 2, 0, -size.y / 2),
			new Vector3(size.x / 2, 0, size.y / 2),
			new Vector3(-size.x / 2, 0, size.y / 2),
		};
 
		// Two triangles, 0-1-2 and 1-3-2, share the 1–2 diagonal and cover the four corners.
		m.triangles = new int[] {0, 1, 2, 1, 3, 2};

		m.normals = new Vector3[] {
			Vector3.up, Vector3.up, Vector3.up, Vector3.up
		};
 
		m.uv = new Vector2[] {
			new Vector2 (1, -1),
			new Vector2(-1, -1),
			new Vector2 (1, 1), 
			new Vector2(-1, 1)
		};
		m.RecalculateBounds();
    }
	#endregion

    #region Update...
    void Update() {

        // Fading in does not block input, but fading out returns early, so nothing is dragged or
        // pressed while a menu fades away.
        if (fadeIn) {
            FadeIn();
        } else if (fadeOut) {
            FadeOut();
            return;
        }
		
		// Input is handled only while GameController.targetMenu names this menu's type.
		if (menuType != GameController.targetMenu) {
			return;
		}

        float deltaX = 0;	
		// Movement above this many pixels turns a press into a drag, which stops it from counting
		// as a tap.
		float maxDragPixelsBeforeStop = 2;
		if(LevelList.isSonyXperia) {
			maxDragPixelsBeforeStop = 7;
		}
        bool pressedDown = false;
		bool pressedUp = false;
		
        // Any platform other than Android and iOS uses the mouse; those two use the first touch. A
        // visible EULA stops input here and on iOS.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
            if (EulaGUI.showEula) return;
            // mouse movement
            if (Input.GetMouseButton(0) && !dragging) {
                dragging = true;
            }
            if (!Input.GetMouseButton(0) && dragging) {
                dragging = false;
            }
            if (dragging) {
                pressedDown = true;
                // Mouse movement since the position stored at the end of the previous frame.
                deltaX = (Input.mousePosition.x - mousePrevInputPos.x);
                if (Mathf.Abs(deltaX) > maxDragPixelsBeforeStop) {
                    pressMoved = true;
                }
                prevDeltaX = deltaX;
            }
            if (Input.GetMouseButtonUp(0)) {
				pressedUp = true;
            }
			
			if (Input.GetMouseButtonDown(0)) {
				pressMoved = false;
			}
			mousePrevInputPos = Input.mousePosition;
        }
        else {
            if (Application.platform == RuntimePlatform.IPhonePlayer && EulaGUI.showEula)
                return;

            // touch
            if (Input.touchCount > 0) {
                Touch touch = Input.GetTouch(0);
                switch (touch.phase) {
                    case TouchPhase.Canceled:
                        prevDeltaX = 0;
                        break;
                    case TouchPhase.Ended:
                        deltaX = 0;
						pressedUp = true;
                        if (touch.deltaTime != 0) {
                            // The release speed becomes pixels per second; for example, 12 pixels
                            // over 0.02 s gives 600, which MovePages later clamps.
                            prevDeltaX = touch.deltaPosition.x / touch.deltaTime;
                        }
                        else {
                            prevDeltaX = 0;
                        }
                        break;
                    case TouchPhase.Began:
                        startSlideX = touch.position.x;
						pressMoved = false;
						// Began falls through so the first touch frame also counts as a press.
						goto default;
                    default:
                        if (touch.phase == TouchPhase.Moved) {
                            if (Mathf.Abs(touch.deltaPosition.x) > maxDragPixelsBeforeStop) {
                                pressMoved = true;
                            }
                        }
                        pressedDown = true;
                        deltaX = touch.deltaPosition.x;
                        // While the finger stays within 5 pixels of where it started, deltaX is
                        // zeroed. Once it moves beyond 5 pixels, startSlideX becomes -1 and the
                        // dead zone is gone for the rest of that touch.
                        if (startSlideX >= 0) {
                            if (Mathf.Abs(startSlideX - touch.position.x) < 5) {
                                deltaX = 0;
                            }
                        }
                        if (startSlideX >= 0)
                            if (Mathf.Abs(startSlideX - touch.position.x) > 5) {
                                startSlideX = -1;
                            }
                        break;
                }
                // The last touch point is kept so a tap on release is raycast from where the
                // finger lifted.
                mousePrevInputPos = touch.position;
            }
        }

        //Moving the pages
        if (pageCount > 1) {
            MovePages(deltaX, pressedDown);
        }

        //Checking for buttons presses
        if (pressedUp && !pressMoved && targetPage == -1) {
            // A tap is a release that never passed the drag threshold while no page transition is
            // in progress.
            CheckButtonsPress(mousePrevInputPos);
        }

        // Only the current page and the target page stay active, so at most two pages are
        // processed while sliding.
        for (int i = 0; i < pagesList.Count; i++) {
            if (pagesList[i] == null) {
                continue;
            }
            // make current page and target page visible
            if (i == currentPage || i == targetPage) {
                if (!pagesList[i].active) {
                    pagesList[i].SetActiveRecursively(true);
                }
            }
            // hide all other pages to improve performance
            else if (pagesList[i].active) {
                pagesList[i].SetActiveRecursively(false);
            }
        }
        UpdateChild();
    }

    /// <summary>
    /// While pressed, the current page follows the drag and the target page stays glued one page
    /// width beside it. After release, inertia or a fixed speed carries both until the target page
    /// reaches menuPos. Once the current page is a full width off-centre, the target becomes
    /// current.
    /// </summary>
    void MovePages(float deltaX, bool pressedDown) {
        // check null
        if (!pagesList[currentPage]) {
            return;
        }

        // use inertia when releasing button
        if (!pressedDown && targetPage != -1) {
            if (prevDeltaX != 0) {
                deltaX = prevDeltaX;
            }
            else {
                if (targetPage > currentPage) {
                    deltaX = -maxSlideX * 0.5f;
                }
                else {
                    deltaX = maxSlideX * 0.5f;
                }
            }
        }
        // how far can we slide to one direction per second
        if (deltaX < 0) {
            // Any non-zero delta is forced to at least 10% of maxSlideX and at most maxSlideX ×
            // deltaTime × 30. For example, with maxSlideX 102.4 at 60 fps the range is 10.24 to
            // 51.2, then 0.51 to 2.56 world units per frame after scaling.
            deltaX = Mathf.Clamp(deltaX, -maxSlideX * Time.deltaTime * 30, -maxSlideX * 0.1f);
        }
        else if (deltaX > 0) {
            deltaX = Mathf.Clamp(deltaX, maxSlideX * 0.1f, maxSlideX * Time.deltaTime * 30);
        }
        // Converts the clamped pixel amount to world units.
        deltaX *= 0.05f;
        if (pressedDown) {
            pagesList[currentPage].transform.position += new Vector3(deltaX, 0, 0);
        }
        else if (deltaX != 0) {
            
			// These checks stop the step so the target page lands exactly on menuPos.x instead of
			// overshooting it.
			if(deltaX < 0) {
				if(pagesList[targetPage].transform.position.x + deltaX < menuPos.position.x) {
					deltaX = menuPos.position.x - pagesList[targetPage].transform.position.x;
				}
			}
		
			if (deltaX > 0) {
				if( pagesList[targetPage].transform.position.x + deltaX > menuPos.position.x) {
					deltaX = menuPos.position.x - pagesList[targetPage].transform.position.x;
				}
			}
            pagesList[currentPage].transform.position += new Vector3(deltaX, 0, 0);
        }
        // reset position
        else {
            // No press and no motion snaps the current page back to its resting spot.
            pagesList[currentPage].transform.position = menuPos.position + new Vector3(0, -menuDepth, menuMarginButton);
        }

        //last or first page fixing position
        if (currentPage == 0) {
            if (pagesList[0].transform.position.x > menuPos.position.x) {
                MoveToPage(0);
                setTargetPage(-1);
            }
        }
        if (currentPage == pagesList.Count - 1) {
            if (pagesList[pagesList.Count - 1].transform.position.x < menuPos.position.x) {
                MoveToPage(currentPage);
                setTargetPage(-1);
            }
        }

        //target page position
        if (targetPage != -1) {
            if (targetPage > currentPage) {
                // The target page is placed from the current page's new position, so the two
                // always stay exactly pageSizeX apart.
                pagesList[targetPage].transform.position = pagesList[currentPage].transform.position + new Vector3(pageSizeX, 0, 0);
            }
            else {
                pagesList[targetPage].transform.position = pagesList[currentPage].transform.position - new Vector3(pageSizeX, 0, 0);
            }

            //Start fake flip animation
            PageAnimation(targetPage);
        }

        //Selecting target page
        if (targetPage == -1) {
            //Sliding to left
            if (deltaX < 0 && currentPage + 1 < pagesList.Count && pressMoved) {
                if (targetPage != currentPage + 1) {
                    InitializeNextPage(currentPage + 1);
                }
                setTargetPage(currentPage + 1);
            }
            //Sliding to right
            if (deltaX > 0 && currentPage - 1 >= 0 && pressMoved) {
                if (targetPage != currentPage - 1) {
                    InitializeNextPage(currentPage - 1);
                }
                setTargetPage(currentPage - 1);
            }
        }
        else {
            // Reversing direction mid-transition swaps the roles; for example, current 2 with
            // target 3, dragged right, becomes current 3 with target 2.
            if (deltaX > 0) {
                if (targetPage > currentPage) {
                    int prevPage = currentPage;
                    currentPage = targetPage;
                    targetPage = prevPage;
                }
            }
            else if (deltaX < 0) {
                if (targetPage < currentPage) {
                    int prevPage = currentPage;
                    currentPage = targetPage;
                    targetPage = prevPage;
                }
            }
            //snapped back to current page
            else {
                // With no motion, the transition is dropped once the target page sits more than a
                // page width off-centre on its own side.
                if (targetPage > currentPage && pagesList[targetPage].transform.position.x > menuPos.position.x + pageSizeX) {
                    setTargetPage(-1);
                }
                else if (targetPage < currentPage && pagesList[targetPage].transform.position.x < menuPos.position.x - pageSizeX) {
                    setTargetPage(-1);
                }
            }
        }

        //Target page is on screen
        if (targetPage != -1) {
            // The current page has travelled a full page width, within Mathf.Approximately. Its
            // generated items are cleared, the target becomes current, and the subclass hook and
            // the blips are updated.
            if (pagesList[currentPage].transform.position.x < menuPos.position.x - pageSizeX || Mathf.Approximately(pagesList[currentPage].transform.position.x, menuPos.position.x - pageSizeX) ||
                pagesList[currentPage].transform.position.x > menuPos.position.x + pageSizeX || Mathf.Approximately(pagesList[currentPage].transform.position.x, menuPos.position.x + pageSizeX)) {

                RemovePreviousPageItems(currentPage, false);

                currentPage = targetPage;
                setTargetPage(-1);
				PageChanged(currentPage);
                UpdateBlipsGUI(currentPage);
            }
        }
        PageAnimation(currentPage);
    }

    void setTargetPage(int newValue) {
        targetPage = newValue;
    }
    #endregion

    #region buttons press check...
    void CheckButtonsPress(Vector2 input) {
        Ray ray = Camera.main.ScreenPointToRay(input);
        // Hits are looked for up to 50 units along the ray. An open confirm dialog swallows the
        // tap, only enabled MenuItem3D objects tagged "3DButton" report their Id, and the back
        // button is matched by object identity.
        if (Physics.Raycast(ray, out rayHitInfo, 50)) {
            GameObject hitObject = rayHitInfo.collider.gameObject;
            LevelList levelList = GameController.GetLevelList();
			
			if (LevelList.confirmDialogVisible) {
				return;
			}
			
            if (hitObject.tag == "3DButton") {
                if (hitObject.GetComponent<MenuItem3D>().isEnabled()) {
                    ButtonPressed(hitObject.GetComponent<MenuItem3D>().Id);
                }
            }
            else if (hitObject == backButtonObject) {
                BackButtonPressed();
            }
        }
    }
    #endregion

    #region Other methods...
    /// <summary>
    /// Lays out every page relative to currentPage: current at rest, lower indices one page width
    /// left, higher indices one page width right.
    /// </summary>
    void MoveToPage(int page) {
        //Set page positions
        for (int i = 0; i < pagesList.Count; i++) {
            if (pagesList[i] == null)
                continue;

            if (i == currentPage) {
                pagesList[i].transform.position = menuPos.position + new Vector3(0, -menuDepth, menuMarginButton);
            }
            else if (i < currentPage) {
                pagesList[i].transform.position = menuPos.position + new Vector3(-pageSizeX, -menuDepth, menuMarginButton);
            }
            else if (i > currentPage) {
                pagesList[i].transform.position = menuPos.position + new Vector3(pageSizeX, -menuDepth, menuMarginButton);
            }
        }
    }

    void InitializeNextPage(int page) {
        // get MenuPage3D component
        MenuPage3D menuPageComp = pagesList[page].GetComponent<MenuPage3D>();
        menuPageComp.InitializeMenuItems();
        // The page's first item index is page × Rows × Columns; for example, page 2 with a 3×4
        // grid starts at 24. Only pages with generated items get level data, and objects without
        // LevelItem3D are skipped.
        int curItem = page * menuPageComp.Rows * menuPageComp.Columns;
        if (!menuPageComp.useCustomItems) {
            for (int i = 0; i < menuPageComp.menuItems.Count; i++) {
                bool enabled = false;
                int numStars = 0;
                string text = string.Empty;
                int index = curItem + i;
                enabled = GetEnabled(index);
                numStars = GetNumStars(index);
                text = GetGridItemText(index);
                int fontSize = GetGridItemFontSize();

                LevelItem3D test = menuPageComp.menuItems[i].GetComponent<LevelItem3D>();
                if (test) {
                    test.Initialize(numStars, (byte)index, enabled, text, canSkipLevel, fontSize);
                }
            }
        }
    }

    /// <summary>
    /// Generated items are always cleared. Custom items are cleared only when changeMenu is true,
    /// and MovePages always passes false.
    /// </summary>
    protected void RemovePreviousPageItems(int page, bool changeMenu) {
        MenuPage3D menuPageComp = pagesList[page].GetComponent<MenuPage3D>();

        if (!menuPageComp.useCustomItems) { // these items are created anew so we want to destroy them
            menuPageComp.ClearMenuItems();
        }
        else if (changeMenu) { // get rid of them if changing menu
            menuPageComp.ClearMenuItems();
        }
    }
    /// <summary>
    /// Blips go back to GameController's pool instead of being destroyed; OnDisable destroys only
    /// what is still in this list.
    /// </summary>
    protected void RemoveBlipIconsList() {
        for (int i = 0; i < blipIconList.Count; i++) {
            GameController.AddMenuBlipObject(blipIconList[i]);
        }
        blipIconList.Clear();
    }

    void UpdateBlipsGUI(int curPage) {
        for (int i = 0; i < blipIconList.Count; i++) {
            if (curPage != i) {
                // The current page's blip is tinted white and every other blip gray through the
                // material's "_Color" property.
                blipIconList[i].renderer.material.SetColor("_Color", Color.gray);
            }
            else {
                blipIconList[i].renderer.material.SetColor("_Color", Color.white);
            }
        }
    }

    void PageAnimation(int id) {
        // get MenuPage3D component
        MenuPage3D menuPageComp = pagesList[id].GetComponent<MenuPage3D>();
        // animate menu crapola
        if (menuPageComp) {
            // Each call hands menuPos to the page's own scroll animation; pages without MenuPage3D
            // are skipped.
            menuPageComp.AnimateScroll(menuPos.position);
        }
    }
    #endregion

    #region destroy menu objects
    void OnDestroy() {   
        // Destroys any page objects still listed when the menu object itself goes away.
        for (int i = 0; i < pagesList.Count; i++) {
			if(pagesList[i] != null) {
				Destroy(pagesList[i]);
			}
		}
    }
    #endregion

    #region Xperia specific code
    /// <summary>
    /// Drives a slide from code. speed serves as both this frame's delta and the inertia,
    /// pressMoved is set so a target page can be chosen, and the page moves as if being dragged.
    /// </summary>
    public void MovePagesXperia(float speed) {
        pressMoved = true;
        prevDeltaX = speed;
        MovePages(speed, true);
    }
    #endregion
}
