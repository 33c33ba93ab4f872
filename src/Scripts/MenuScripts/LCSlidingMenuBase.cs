/*
 * Lays out a grid of selectable items into pages and rows, lets the player swipe sideways between
 * the pages of one row, and animates a vertical switch between the two rows. OnEnable builds the
 * layout by calling the subclass's CreatePageRows, which fills pageRows through createPageRow
 * using the abstract per-item getters. Update turns mouse or touch input into a horizontal delta
 * and passes it to MovePages, or runs MoveInModeChange while inModeChange is set. The subclass
 * draws by calling DrawPagesGUI and DrawBlipsGUI from its own GUI code. Item taps reach
 * ButtonPressed through ButtonPressDetected, which ignores them while a neighbouring page is in
 * view.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LCSlidingMenuBase : MonoBehaviour
{
    protected int prevViewedPage = 0;          // the page that was displayed on the last game round, used when reentering the game from the same page again
    protected int prevViewedRow = 0;           // as above, but for rows

    /// <summary>
    /// Per-item draw data, filled once in createPageRow. DrawItemsOnPageGUI reads numStars as a
    /// display mode: -1 shows no stars, 0 shows the word Skipped, and 4 adds the fourth star
    /// texture.
    /// </summary>
    protected struct Item
    {
        public int numStars;
        public byte id;
        public Texture2D texture;
		public bool enabled;
		public Rect rect;
		public string text;
        public string debugText;
        public string infoText;

        /// <summary>
        /// Sets debugText and infoText to empty strings rather than null, because
        /// DrawItemsOnPageGUI reads debugText.Length.
        /// </summary>
        public Item(byte newId, Texture2D newTex, int newNumStars, bool newEnabled, Rect newRect, string newText)
        {
            id = newId;
            texture = newTex;
            numStars = newNumStars;
            enabled = newEnabled;
            rect = newRect;
            text = newText;
            debugText = string.Empty;
            infoText = string.Empty;
        }

        public Item(byte newId, Texture2D newTex, int newNumStars, bool newEnabled, Rect newRect, string newText, string newDebugText, string newInfo)
        {
            id = newId;
            texture = newTex;
            numStars = newNumStars;
            enabled = newEnabled;
            rect = newRect;
            text = newText;
            debugText = newDebugText;
            infoText = newInfo;
        }
    }

    // collection of items that fit on a page
    protected class PageOfItems
    {
        public int itemsPerPage;
        /// <summary>
        /// This is the page's GUI group. After creation only its x and y change: MovePages slides
        /// pages sideways and MoveInModeChange slides them vertically.
        /// </summary>
        public Rect rect;
        /// <summary>
        /// Fixed size. Slots past the last item keep the default Item, whose texture is null, and
        /// DrawItemsOnPageGUI stops drawing at that point.
        /// </summary>
        public Item[] items;

        public PageOfItems(Rect newRect, int newItemsPerPage)
        {
            itemsPerPage = newItemsPerPage;
            items = new Item[itemsPerPage];
            rect = newRect;
        }
    }

    // holder for PageOfItems object, which contains items usually into two lists,
    // that are shown as either user levels or black bunny levels
    protected class ListOfPages
    {
        public List<PageOfItems> pages = new List<PageOfItems>();

        public ListOfPages()
        {
        }

        public void AddPage(PageOfItems newPage)
        {
            pages.Add(newPage);
        }

    }

    public Texture2D background;

    public Texture2D starFullTexture;
    public Texture2D starEmptyTexture;
    public Texture2D lockedTexture;
    public Texture2D fourthStarTexture;
    public Color lockColor;
    public Color disabledColor;
    protected PageOfItems currentPageObj;
	protected int currentPage = 0;
	/// <summary>
	/// Non-null only while a neighbouring page is being dragged into view. setTargetPage(-1) clears
	/// it, and ButtonPressDetected relies on that to block taps during a swipe.
	/// </summary>
	protected PageOfItems targetPageObj;
	protected int currentRow = 0;
	private Rect pageBlipArea;
    protected Rect levelLogoRect;
    private float levelLogoDefaultY;
    
    protected Rect modeChangeRect;

    private const float modeChangeMovingTime = 0.75f;
    protected bool skipGUIDraw = false;

    /// <summary>
    /// Holds exactly two rows, allocated in OnEnable. MoveInModeChange toggles currentRow between
    /// index 0 and 1.
    /// </summary>
    protected ListOfPages[] pageRows;

    // normally user page and black bunnies are separated into their own arrays and shown as separate elements,
    // but sometimes we want to show all levels in the same place
    protected bool showAllItems = false;

    protected GUISkin skin = null;
    private GUIStyle levelNumberStyle = null;

    private Font font = null;

    private bool dragging;
    private Vector2 mousePrevInputPos;    // Store the position of the mouse during the last frame.

    /// <summary>
    /// On desktop this is the last drag delta in pixels per frame. After a touch ends it is the
    /// swipe speed in pixels per second. MovePages reuses it to keep the page moving after release.
    /// </summary>
    private float prevDeltaX = 0;
    /// <summary>
    /// Set to 6% of screen width in OnEnable. MovePages uses it as the base unit for clamping
    /// per-frame page movement.
    /// </summary>
    private float maxSlideX;
    private float startSlideX;          // if user presses finger down in tap mode, store the X position so that we
                                        // allow taps but we don't allow any slides

    protected bool inModeChange = false;
    /// <summary>
    /// 0 while the page leaves, 1 while the other row's page enters, and 2 for a single frame that
    /// resets the state.
    /// </summary>
    private int modeChangeStatus = 0;
    private float modeChangeTime = 0.0f;
    protected float alpha = 0f;
    protected bool fadeIn = true, fadeOut, drawStars = true;
    protected float fadeSpeed = MenuMover.MainFadeSpeed;

    // the page we are swiping to when releasing finger on touch devices
    protected int targetPage = -1;

    /// <summary>
    /// Runs each time the menu is enabled, so the fade restarts and pageRows is reallocated and
    /// refilled every time, while the skin and font load only once. AwakeMenu runs before the
    /// layout is built, so a subclass can prepare what its getters need.
    /// </summary>
    void OnEnable()
    {
        skipGUIDraw = false;
        alpha = 0.0f;
        fadeIn = true;
        fadeOut = false;

        AwakeMenu();

        useGUILayout = false;

        if (skin == null)
            skin = Resources.Load("DefaultSkin") as GUISkin;
        GUIHelper.AdjustFontSize(skin);

        if (font == null)
            font = Resources.Load("Fonts/lt_70002big") as Font;


        if (background == null)
            Debug.LogError("background is null");
        if (starFullTexture == null)
            Debug.LogError("starFullTexture is null");
        if (starEmptyTexture == null)
            Debug.LogError("starEmptyTexture is null");

        // On a 1000 px wide screen this is 60 px.
        maxSlideX = Screen.width * 0.06f;

		pageBlipArea = new Rect(Screen.width * 0.4f, Screen.height * 0.96f, Screen.width * 0.2f, Screen.height * 0.05f);
        float modeChangeRectWidth = Screen.width * 0.3f;        // 256 is the pixel width in modeChange256px
        float modeChangeRectHeight = 64 * (modeChangeRectWidth / 256.0f);           // 64 is the pixel height of the mode change texture
 		// Example: on a 1024x768 screen the rect is 307.2 by 76.8, placed at x 706.56 and y
 		// 683.52, right-aligned with a 1% margin.
 		modeChangeRect = new Rect(Screen.width * 0.99f - modeChangeRectWidth, Screen.height * 0.89f, modeChangeRectWidth, modeChangeRectHeight);
        float levelLogoRectWidth = Screen.width * 0.33f;        // 512 is the pixel size for the nonretina level logo texture
        float levelLogoRectHeight = 64 * (levelLogoRectWidth / 512.0f); // 64 is the pixel height of the logo at 512px version
        levelLogoDefaultY = Screen.height * 0.87f;
        // Centred horizontally. levelLogoDefaultY is kept so MoveInModeChange can return the logo
        // to it.
        levelLogoRect = new Rect(Screen.width * 0.5f - levelLogoRectWidth * 0.5f, levelLogoDefaultY, levelLogoRectWidth, levelLogoRectHeight);

        pageRows = new ListOfPages[2];
        CreatePageRows();

        // Restores the last viewed row and page. If that page index is outside the rebuilt row,
        // the lookup below throws.
        currentRow = prevViewedRow;
        currentPage = prevViewedPage;
        currentPageObj = pageRows[currentRow].pages[currentPage];

        // The restored page starts fully on screen even if it was mid-slide when the menu was last
        // left.
        currentPageObj.rect.x = 0;

        if (levelNumberStyle == null)
        {
            levelNumberStyle = new GUIStyle(skin.GetStyle("Label"));
            levelNumberStyle.alignment = TextAnchor.UpperLeft;
            levelNumberStyle.padding.right = 0;
            levelNumberStyle.padding.top = 0;
            levelNumberStyle.margin.right = 0;
            levelNumberStyle.margin.top = 0;
            levelNumberStyle.normal.background = null;
        }

    }

    /// <summary>
    /// ButtonPressed receives the row and the item's byte id, which is its index within the whole
    /// row, not within the page.
    /// </summary>
    protected abstract void ButtonPressed(int pageRow, int level);
    protected abstract void AwakeMenu();
    protected abstract void CreatePageRows();

    protected abstract Texture2D GetGridItemTexture(int pageRow, int index);
    protected abstract string GetGridItemItemText(int pageRow, int index);
    protected abstract string GetGridItemItemDebugText(int pageRow, int index);
    protected abstract int GetNumStars(int pageRow, int index);
    protected abstract bool GetEnabled(int pageRow, int index);
    protected abstract Texture2D GetBlipTexture(int pageRow);
    protected abstract string GetGridItemInfoText(int pageRow, int index);
    
    protected virtual void PageChanged(int newPageNumber)
    {

    }

    protected virtual float GetGridItemWidth()
    {
        return Screen.width * 0.175f;
    }

    /// <summary>
    /// Splits itemCount items into pages of itemsPerPage, laid out as a grid with itemsPerPageRow
    /// columns; pageCount here is the number of grid rows per page. Example: 23 items, 5 per row
    /// and 10 per page give pages of 10, 10 and 3 items, each with two grid rows. itemsPerPageRow
    /// must not exceed itemsPerPage, because pageCount is used as a divisor below.
    /// </summary>
    protected void createPageRow(int rowIndex, int itemCount, int itemsPerPageRow, int itemsPerPage)
    {
        ListOfPages listOfPages = new ListOfPages();
        int numStars = 0;
        int pageCount = itemsPerPage / itemsPerPageRow;

        Item newItem;
        Texture2D tex;

        PageOfItems pageObj = null;

        float gridWidth = GetGridItemWidth();
        // Spaces columns evenly with equal gaps at both edges. On a 1000 px screen with 175 px
        // items and five per row, (1000 - 875) / 6 gives gaps of about 20.8 px.
        float marginX = (Screen.width - gridWidth * itemsPerPageRow) / (itemsPerPageRow + 1.0f);
		bool enabled = false;
        string text = string.Empty;
        string debugText = string.Empty;
        string infoText = string.Empty;
		
        for (int index = 0; index < itemCount; index++)
		{
            // create a new page if needed
            if (index % itemsPerPage == 0)
            {
                pageObj = new PageOfItems(new Rect(0, Screen.height * 0.05f, Screen.width, Screen.height), itemsPerPage);
                listOfPages.AddPage(pageObj);
            }

            enabled = GetEnabled(rowIndex, index);
            numStars = GetNumStars(rowIndex, index);
            tex = GetGridItemTexture(rowIndex, index);
            text = GetGridItemItemText(rowIndex, index);
            debugText = GetGridItemItemDebugText(rowIndex, index);
            infoText = GetGridItemInfoText(rowIndex, index);

            Rect itemRect = new Rect(0.0f, 0.0f, gridWidth, gridWidth);

            itemRect.x = marginX + (index % itemsPerPageRow) * (gridWidth + marginX);
            // Items are square, and grid rows are 1.3 item heights apart to leave room for the
            // stars and label. With five per row and two rows per page, index 7 lands in column 2
            // of the second row. Index 12 lands on the next page in column 2 of the first row,
            // since (12 / 5) % 2 is 0.
            itemRect.y = pageObj.rect.height * 0.025f + ((index / itemsPerPageRow) % pageCount) * itemRect.height * 1.3f;

            newItem = new Item((byte)index, tex, numStars, enabled, itemRect, text, debugText, infoText);

            pageObj.items[index % itemsPerPage] = newItem;

        }

        pageRows[rowIndex] = listOfPages;
    }

    /// <summary>
    /// Advances the fade, converts this frame's input into a horizontal delta, then either animates
    /// a row switch or slides pages. pressedDown tells MovePages whether a finger or mouse button
    /// is still held.
    /// </summary>
    void Update()
    {
        // fadeIn switches itself off at full opacity. fadeOut keeps lowering alpha every frame and
        // relies on the clamp below to stop at zero.
        if (fadeIn)
        {
            alpha += Time.deltaTime * fadeSpeed;
            if (alpha >= 1)
                fadeIn = false;
        }
        else if (fadeOut)
        {
            alpha -= Time.deltaTime * fadeSpeed;
        }

        alpha = Mathf.Clamp01(alpha);

        float deltaX = 0f;
        bool pressedDown = false;


		// Every platform other than Android and iPhone reads the mouse. deltaX is the cursor's
		// movement since the previous frame, measured only while the button is held.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            if (Input.GetMouseButton(0) && !dragging)
            {
                dragging = true;
            }

            if (!Input.GetMouseButton(0) && dragging)
            {
                dragging = false;
            }

            if (dragging)
            {
                pressedDown = true;
                deltaX = Input.mousePosition.x - mousePrevInputPos.x;
                prevDeltaX = deltaX;
            }
            // Updated every frame whether the button is held or not, so the first dragging frame
            // measures from the cursor's position on the previous frame.
            mousePrevInputPos = Input.mousePosition;
        }
		else if (Input.touchCount > 0)
		{
			
			Touch touch = Input.GetTouch(0);
			
			switch (touch.phase)
			{
			// A cancelled touch drops any swipe speed, so MovePages falls back to a fixed half
			// step toward the target page.
			case TouchPhase.Canceled:
			{
				prevDeltaX = 0;
				break;
			}
			case TouchPhase.Ended:
			{
				// On release, deltaX stays 0 and pressedDown stays false. prevDeltaX becomes the
				// last frame's horizontal speed in pixels per second: for example, 12 px over 0.02
				// s gives 600, which MovePages then clamps to its per-frame maximum.
				deltaX = 0;
				if (touch.deltaTime == 0)
					prevDeltaX = 0;
				else
					prevDeltaX = touch.deltaPosition.x / touch.deltaTime;
				break;
			}
			default:
			{
                // Began, Moved and Stationary all share this path. A new touch records its start x
                // so taps can be told apart from slides.
                if (touch.phase == TouchPhase.Began)
                    startSlideX = touch.position.x;

                pressedDown = true;
                deltaX = touch.deltaPosition.x;

                // While the finger is within 5 px of its start, the delta is dropped, so a
                // slightly jittering tap neither moves the page nor picks a target page.
                if (startSlideX >= 0)
                {
                    // has it moved enough?
                    if (Mathf.Abs(startSlideX - touch.position.x) < 5)
                    {
                        deltaX = 0;
                    }
                }

                // once we have moved to a slide (that sets prevDeltaX to 
                // over 0) we don't want to switch back to tap! That's why 
                // we reset the startSlideX here.
                if (startSlideX >= 0)
                {
                    // At exactly 5 px neither check fires, so that delta passes through while the
                    // tap state remains.
                    if (Mathf.Abs(startSlideX - touch.position.x) > 5)
                    {
                        startSlideX = -1;
                    }
                }
				break;
			}
			}
            mousePrevInputPos = touch.position;
		}

        // Page dragging is ignored during a row switch. The swipe speed is discarded so it can't
        // carry over once the switch ends.
        if (inModeChange)
        {
            prevDeltaX = 0;
            MoveInModeChange();
        }
        else
            MovePages(deltaX, pressedDown);

    }

    /// <summary>
    /// Moves the current page by the clamped delta and picks the neighbour in the drag direction as
    /// the target page, keeping it flush alongside. The target becomes current once the current
    /// page is a full screen width off. With no target page and no press, deltaX is 0 and nothing
    /// moves.
    /// </summary>
    private void MovePages(float deltaX, bool pressedDown)
    {
        bool usePrevDeltaX = false;

        // the user has released the page
        if (!pressedDown && targetPage != -1)
        {
            // After release the page keeps moving at the last drag speed. If no speed was
            // recorded, it drifts half of maxSlideX toward the target page.
            if (prevDeltaX != 0.0f)
            {
                deltaX = prevDeltaX;
            }
            else
            {
                if (targetPage > currentPage)
                    deltaX = -maxSlideX * 0.5f;
                else
                    deltaX = maxSlideX * 0.5f;
            }
            usePrevDeltaX = true;
        }

        // let's limit the perceived finger movement
        if (deltaX < 0.0f)
        {
            deltaX = Mathf.Clamp(deltaX, -maxSlideX * Time.deltaTime * 30.0f, -maxSlideX * 0.1f);
        }
        else if (deltaX > 0.0f)
        {
            deltaX = Mathf.Clamp(deltaX, maxSlideX * 0.1f, maxSlideX * Time.deltaTime * 30.0f);
        }

        // let's move the page in the direction the user pressed the screen

        currentPageObj.rect.x += deltaX;

        // While coasting after release, the page is held within one screen width of its origin, so
        // the switch check below fires at the boundary instead of overshooting.
        if (usePrevDeltaX)
        {
            if (targetPage > currentPage)
            {
                if (currentPageObj.rect.x < -Screen.width)
                    currentPageObj.rect.x = -Screen.width;
            }
            else
            {
                if (currentPageObj.rect.x > Screen.width)
                    currentPageObj.rect.x = Screen.width;
            }
        }

        // Stop moving if pages are about to move further than they should
        if (currentPage == 0 && currentPageObj.rect.x > 0)
        {
            currentPageObj.rect.x = 0;
            // Clearing the target here also stops a released swipe at the first or last page.
            setTargetPage(-1);
        }
        
        if (currentPage == pageRows[currentRow].pages.Count - 1 && currentPageObj.rect.x < 0)
        {
            currentPageObj.rect.x = 0;
            setTargetPage(-1);
        }

        // start preloading target page
        if (targetPage != -1)
        {
            // Recomputed every frame from the current page's x, so the target always sits flush
            // against it however the current page moved.
            if (targetPage > currentPage)
                targetPageObj.rect.x = currentPageObj.rect.x + currentPageObj.rect.width;
            else
                targetPageObj.rect.x = currentPageObj.rect.x - targetPageObj.rect.width;
        }

        if (targetPage == -1)
        {
            // negative deltaX means user is moving finger so that the next page should be seen
            if (deltaX < 0 && currentPage + 1 < pageRows[currentRow].pages.Count)
            {
                // Both checks read the same deltaX, which can't be both negative and positive, so
                // at most one target is picked per frame.
                setTargetPage(currentPage + 1);
                targetPageObj = pageRows[currentRow].pages[targetPage];
                targetPageObj.rect.x = currentPageObj.rect.x + currentPageObj.rect.width * 1.0f;
                targetPageObj.rect.y = Screen.height * 0.05f;
            }


            // positive deltaX means user is moving finger so that the previous page should be seen
            if (deltaX > 0 && currentPage - 1 >= 0)
            {
                setTargetPage(currentPage - 1);
                targetPageObj = pageRows[currentRow].pages[targetPage];
                targetPageObj.rect.x = currentPageObj.rect.x - targetPageObj.rect.width * 1.0f;
                targetPageObj.rect.y = Screen.height * 0.05f;
            }
        }
        else
        {
            // Stop preloading target page if page moved too far
            // page(s) need to fit fully inside the screen so that the next image can be preloaded outside the screen
            if (targetPage > currentPage && targetPageObj.rect.x > Screen.width)
			{
                // This happens when the drag reverses and the target slides back off the far side.
                // Clearing it lets the opposite neighbour be picked on a later frame.
                setTargetPage(-1);
			}
            else if (targetPage < currentPage && targetPageObj.rect.x < -Screen.width)
            {
                setTargetPage(-1);
            }
        }

        // Switch current page and rebase coordinates if needed
        if (targetPage != -1 && (currentPageObj.rect.x <= -Screen.width || currentPageObj.rect.x >= Screen.width) ) 
        {
            currentPage = targetPage;

            currentPageObj = pageRows[currentRow].pages[currentPage];
            PageChanged(currentPage);
            setTargetPage(-1);
        }

    }

    /// <summary>
    /// Clearing goes through here so that targetPageObj being null stays in step with targetPage
    /// being -1.
    /// </summary>
    private void setTargetPage(int newValue)
    {
        targetPage = newValue;
        if (targetPage == -1)
            targetPageObj = null;
    }

    /// <summary>
    /// Runs the row switch as a timed three-step animation, each step lasting modeChangeMovingTime
    /// seconds, called from Update while inModeChange is set. Setting inModeChange starts it, and
    /// this method clears that flag and its own counters when done.
    /// </summary>
    private void MoveInModeChange()
    {
        modeChangeTime += Time.deltaTime;

        // When a step's time runs out, that step is closed off before the position update below
        // uses the new status.
        if (modeChangeTime > modeChangeMovingTime)
        {
            switch (modeChangeStatus)
            {
                // When RowChange has gone out from the view, and we are setting up new page
                case 0:
                {
                    // Switch to black bunny or user levels
                    if (currentRow == 0)
                        currentRow = 1;
                    else
                        currentRow = 0;

                    // The other row is shown at the same page index, so both rows need at least
                    // currentPage + 1 pages. The page starts one screen height above its resting
                    // y: on an 800 px tall screen, at 40 - 800 = -760.
                    currentPageObj = pageRows[currentRow].pages[currentPage];
                    currentPageObj.rect.x = 0;
                    currentPageObj.rect.y = Screen.height * 0.05f - Screen.height;

                    // Only this step resets the timer. After step 1, the reset happens in the
                    // status 2 branch below in the same frame.
                    modeChangeTime = 0;

                    break;
                }
                // we are ready
                default:
                {
                    // Snaps to the exact resting positions, since the last Lerp frame may have
                    // stopped short of t = 1.
                    currentPageObj.rect.y = Screen.height * 0.05f;
                    levelLogoRect.y = levelLogoDefaultY;
                    break;
                }

            }

            ++modeChangeStatus;
        }

        switch (modeChangeStatus)
        {
            // Current page is moved out from the view
            case 0:
            {
                // The page rises from 5% of the height to one full height above that, while the
                // logo drops below the bottom edge over the same time.
                currentPageObj.rect.y = Mathf.Lerp(Screen.height * 0.05f, Screen.height * 0.05f - Screen.height, modeChangeTime / modeChangeMovingTime);

                // moving level logo
                levelLogoRect.y = Mathf.Lerp(levelLogoDefaultY, Screen.height + levelLogoRect.height, modeChangeTime / modeChangeMovingTime);

                break;
            }
            // Current page is being faded to the view
            case 1:
            {
                currentPageObj.rect.y = Mathf.Lerp(Screen.height * 0.05f - Screen.height, Screen.height * 0.05f, modeChangeTime / modeChangeMovingTime);

                // moving level logo
                levelLogoRect.y = Mathf.Lerp(Screen.height + levelLogoRect.height, levelLogoDefaultY, modeChangeTime / modeChangeMovingTime);
                break;
            }
            // the mode change is finished, reset everything
            default:
            {
                inModeChange = false;
                modeChangeStatus = 0;
                modeChangeTime = 0;
                break;
            }
        }
    }


    /// <summary>
    /// Taps are dropped while a neighbouring page is in view, so a swipe that ends on an item
    /// doesn't also select it.
    /// </summary>
    protected void ButtonPressDetected(int pageRow, int level)
    {
        if (targetPageObj != null)
            return;

        ButtonPressed(pageRow, level);
    }

    /// <summary>
    /// Must run during the GUI pass. Draws the current page and, during a swipe, the target page at
    /// the menu's fade alpha, swapping in the menu font only for this call. GUI.color keeps the
    /// fade alpha afterwards, because it is saved after being set.
    /// </summary>
    protected void DrawPagesGUI()
    {
        GUI.skin = skin;
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);

        Color curColor = GUI.color;

        Font prevFont = GUI.skin.font;
        if (font != null)
        {
            GUI.skin.font = font;
            GUIHelper.AdjustFontSize(GUI.skin);
        }

        if (currentPageObj != null)
            DrawItemsOnPageGUI(currentPageObj);

        if (targetPageObj != null)
            DrawItemsOnPageGUI(targetPageObj);

        GUI.skin.font = prevFont;
        GUI.color = curColor;
    }

	protected void DrawBlipsGUI()
	{
        // One blip per page of the current row. With a single page, no blips are shown.
        int itemCount = pageRows[currentRow].pages.Count;
		int horizontalBlipCount = itemCount;
		
		int orgBlipSize = 128;
		
		if (horizontalBlipCount < 2)
			return;

        GUI.skin = skin;
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        Color curColor = GUI.color;

        GUI.BeginGroup(pageBlipArea);
		
		// This works out to the blip area's height, so blips are square. On a 1024x768 screen each
		// blip is 38.4 px, and three blips leave gaps of (204.8 - 115.2) / 4 = 22.4 px.
		float blipSize = orgBlipSize * (pageBlipArea.height / orgBlipSize);
		float marginX = (pageBlipArea.width - blipSize * horizontalBlipCount) / (horizontalBlipCount + 1.0f);

        Texture blipTexture = GetBlipTexture(currentRow);
		
		
		Rect blipRect = new Rect(0.0f, 0.0f, blipSize, pageBlipArea.height);
		
		
		for (int item = 0; item < horizontalBlipCount; item++)
        {
			
            // The blip for the current page is white and the rest are black, all at the current
            // fade alpha.
            GUI.color = (item == currentPage) ? new Color(Color.white.r, Color.white.g, Color.white.b, GUI.color.a) : new Color(Color.black.r, Color.black.g, Color.black.b, GUI.color.a);
            blipRect.x = marginX + (item % itemCount) * (blipSize + marginX);

            GUI.DrawTexture(blipRect, blipTexture);
        }

        GUI.EndGroup();
        GUI.color = curColor;
    }

    /// <summary>
    /// Item rects are relative to the page's group, so sliding page.rect moves every item with it.
    /// Drawing stops at the first item without a texture, which is how a partly filled last page
    /// ends.
    /// </summary>
    protected void DrawItemsOnPageGUI(PageOfItems page)
    {
        int star = 0;
        Item item;

        Color prevColor = GUI.color;

        GUI.BeginGroup(page.rect);

        for (int index = 0; index < page.itemsPerPage; index++)
        {
            item = page.items[index];
            if (item.texture == null)
                break;

            if (item.enabled == false)
                GUI.color = new Color(Color.gray.r, Color.gray.g, Color.gray.b, GUI.color.a);

            GUI.DrawTexture(item.rect, item.texture);

            if (item.enabled)
            {
                // Taps report currentRow even when this is the target page, but
                // ButtonPressDetected ignores taps in that case anyway.
                if (GUI.Button(item.rect, string.Empty, skin.GetStyle("InvisibleButton")))
                {
                    ButtonPressDetected(currentRow, item.id);
                }

            }

            // show locked icons on the lower left corner of the star
            if (item.enabled == false)
            {
                GUI.color = new Color(lockColor.r, lockColor.g, lockColor.b, GUI.color.a);
                GUI.DrawTexture(new Rect()
                {
                    x = item.rect.x + item.rect.width * 0.15f,
                    y = item.rect.y + item.rect.height * 0.1f,
                    width = item.rect.width * 0.7f,
                    height = item.rect.height * 0.7f
                },
                lockedTexture);
            }

            // The item's name label is drawn in black over the lower part of the item, whether or
            // not the item is enabled.
            GUI.color = new Color(Color.black.r, Color.black.g, Color.black.b, GUI.color.a);
            Rect nameRect = new Rect(item.rect.x + item.rect.width * 0.19f, item.rect.y + item.rect.height*0.76f, item.rect.width * 0.8f, item.rect.height*0.22f);
            GUI.Label(nameRect, item.text, levelNumberStyle);

            if (item.debugText.Length > 0)
            {
                GUI.color = new Color(Color.white.r, Color.white.g, Color.white.b, GUI.color.a);
                // Debug text gets a larger box centred above the name label: 1.5 times wider,
                // three times taller, and shifted up by 2.5 label heights.
                Rect debugRect = new Rect(nameRect);
                debugRect.x -= nameRect.width * 0.25f;
                debugRect.y -= nameRect.height * 2.5f;
                debugRect.width *= 1.5f;
                debugRect.height *= 3f;
                GUI.Label(debugRect, item.debugText);
            }

			// Stars use the color from before this item, so the gray, lock and black tints don't
			// carry over.
			GUI.color = prevColor;
			
			// draw stars for enabled items
			if (drawStars == true && item.enabled)
			{
				// The three star slots are centred at 25%, 50% and 75% of the item width, just
				// below it. With a 175 px item, each star is 52.5 px and the first is centred at
				// 43.75 px.
				float starSize = item.rect.width * 0.30f;
				
                if (item.numStars == 4)
                {
                    // The fourth star sits at the item's lower left corner, in addition to the
                    // three full stars drawn below, since every slot index is under 4.
                    GUI.DrawTexture(new Rect(item.rect.x + (-starSize * 0.25f), item.rect.y + item.rect.height * 0.9f, starSize, starSize), fourthStarTexture);
                }

				for (star = 0; star < 3; star++)
				{
					if (item.numStars == 0)	// paper clip that was skipped
					{
						GUI.Label(new Rect(item.rect.x + item.rect.width * 0.25f * (star + 1) - starSize * 0.5f, item.rect.y + item.rect.height * 0.91f, starSize * 3.0f, starSize), "Skipped");
						break;
					}

					if (item.numStars == -1)	// user levels, no stars
					{
						break;
					}

					if (star < item.numStars)
					{
						GUI.DrawTexture(new Rect(item.rect.x + item.rect.width * 0.25f * (star + 1) - starSize * 0.5f, item.rect.y + item.rect.height * 0.9f, starSize, starSize), starFullTexture);
					}
					else
					{
						GUI.DrawTexture(new Rect(item.rect.x + item.rect.width * 0.25f * (star + 1) - starSize * 0.5f, item.rect.y + item.rect.height * 0.9f, starSize, starSize), starEmptyTexture);
					}
				}
			}
        }

        GUI.EndGroup();
    }


}
