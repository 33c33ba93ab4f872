using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class <c>EpisodeSelectionMenu3D</c>
/// manages the episode selection screen.
/// </summary>
public class EpisodeSelectionMenu3D : LCSlidingMenuBase3D
{
    // how many episode items wanted on one page
	private const int episodeItemsPerPage = 2;
	
	// the default texture to use for level blips
	public Texture2D defaultLevels1Icon;
	
	private bool backToMain;
	
    // the list of all levels
    private LevelList levelList;

    private SocialNetworksHUD socialHUD;
	
	int fontSize = 12;

	public List<GameObject> episodeIcons = new List<GameObject>();

	public List<GameObject> blipIconStartList = new List<GameObject>();
	
    /// <summary>
    /// Sets up the episode selection.
    /// </summary>
	protected override void AwakeMenu()
	{
        GameController.GetSocialHUD().HideButtons();
		
		menuType = GameController.TargetMenu.Episodes;
		canSkipLevel = false;

		// The component stays active only when the game is heading for the episode or level menu.
		enabled = (GameController.targetMenu ==  GameController.TargetMenu.Episodes)
		 || (GameController.targetMenu ==  GameController.TargetMenu.Levels);
		
		backToMain = false;

        levelList = GameController.GetLevelList();

        if (levelList)
        {
            // Opens on the page holding the current path. Integer division with two items per page
            // maps path 5 to page 2.
            prevViewedPage = levelList.currentPath / episodeItemsPerPage;
        }

        if (GameController.liteVersion)
        {
            socialHUD = GameController.GetSocialHUD();
        }

		backButtonScale = 0.5f;
		backButtonHeight = -7.75f;
	}
	
	/// <summary>
	/// Create the items.
	/// </summary>
	protected override void CreateItems()
	{
		// set icons
		LCSlidingMenuBase3D.episodeIcons = episodeIcons;
		
		CreateEpisodePages(1, episodeItemsPerPage, GameController.GetLevelList().GetNumEpisodes(), 1.2f, new Rect(0, 0, Screen.width, Screen.height));
	}
	
	/// <summary>
	/// Button pressed handles episode click
	/// </summary>
	protected override void ButtonPressed(int level)
	{
        // if levels menu is active don't accept this button
        if (GetComponent<LevelSelectionMenu3D>().enabled)
        {
            return;
        }
		// In the lite version only episode 0 opens. socialHUD is assigned only in the lite
		// version, which this branch relies on.
		if (GameController.liteVersion && level != 0)
		{            
            socialHUD.DisplayNotification("Galaxy available in full version!");
			return;
		}
		
		// set path
        GameController.GetLevelList().currentPath = level;
		
		if (fadeOut == true) return;
		GameController.PlayClick();
		selectedPath = level;
		fadeOut = true;
	}
	
	// backbutton pressed
	protected override void BackButtonPressed()
	{
        // if levels menu is active don't accept this button
        if (Camera.main.gameObject.GetComponent<LevelSelectionMenu3D>().enabled)
        {
            return;
        }
        
		fadeOut = true;
		GameController.PlayClick();
		backToMain = true;
		
		// Stores the first episode of the current page (page 1 gives path 2), so the next
		// AwakeMenu reopens that page.
		GameController.GetLevelList().currentPath = currentPage * episodeItemsPerPage;
	}
	
    /// <summary>
    /// Gets the blip icon.
    /// </summary>
    /// <returns>
    /// The blip icon.
    /// </returns>
	protected override Texture2D GetBlipTexture()
	{
		return defaultLevels1Icon;
	}
	
    /// <summary>
    /// Gets the grid item text.
    /// </summary>
    /// <returns>
    /// The grid item text.
    /// </returns>
    /// <param name='index'>
    /// Index.
    /// </param>
	protected override string GetGridItemText(int index)
	{
		return levelList.GetEpisodeName(index);
	}
	
	/// <summary>
	/// Gets the grid item debug text.
	/// </summary>
	/// <returns>
	/// The grid item debug text.
	/// </returns>
	protected override string GetGridItemDebugText(int index)
	{
		return "";
	}
	
	/// <summary>
	/// Gets the size of the grid item font.
	/// </summary>
	/// <returns>
	/// The grid item font size.
	/// </returns>
    protected override int GetGridItemFontSize()
	{
		return fontSize;
    }
	
	protected override int GetNumStars(int index)
	{
		return 0;
	}

    /// <summary>
    /// Determines whether the episode at the specified index is unlocked.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the episode is unlocked; otherwise, <c>false</c>.
    /// </returns>
	protected override bool GetEnabled(int index)
	{
        if (GameController.unlocked)
        {
            return true;
        }

        // first episode always unlocked
        if (index == 0)
        {
            return true;
        }

        LevelList levelList = GameController.GetLevelList();

        // determine previous episode index
        int previousEpisodeIndex = index - 1;

        // determine last level of previous episode
        int lastLevelOfPreviousEpisode = levelList.GetNumLevels(previousEpisodeIndex) - 1;

        // determine whether or not episode is unlocked
        return DataStorage.IsLevelComplete(previousEpisodeIndex, lastLevelOfPreviousEpisode);
    }
	
    /// <summary>
    /// Child class touch handling
    /// </summary>
	protected override void UpdateChild()
	{
        // With the slide closed the highlight is undone. Escape acts as back on these devices
        // whether or not the slide is open.
        if (LevelList.isSonyXperia)
        {
            if (LevelList.isSlideOpen())
            {
                XperiaControls();
            }
            else
            {
                ResetSelectedScale();
            }

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                BackButtonPressed();
            }
        }

		if (fadeIn)
		{
            MenuMover.menuDirection = MenuMover.MenuDirection.toEpisode;
		}
		if (fadeOut)
		{			
			if (backToMain)
			{
                GameController.ActivateMenu(GameController.TargetMenu.Main);
                MenuMover.menuDirection = MenuMover.MenuDirection.toMain;
			}
			else
			{
				// Reapplies the first selection, overriding any path a later press wrote while
				// fading out. This runs every frame while fadeOut holds.
				GameController.GetLevelList().currentPath = selectedPath;
                GameController.ActivateMenu(GameController.TargetMenu.Levels);
                MenuMover.menuDirection = MenuMover.MenuDirection.toLevel;
			}
		}
	}
	
	/// <summary>
	/// Fades the menu elements in
	/// </summary>
	protected override void FadeIn()
	{
		fadeIn = false;
        // Cancels any pending Invoke of DisableMe, so a menu fading back in is not torn down.
        CancelInvoke("DisableMe");
	}
	
	/// <summary>
	/// Fades the menu elements out.
	/// </summary>
	protected override void FadeOut()
	{		
		// Teardown depends on the direction. Toward main it disables at once, toward a level it
		// waits until the current page is off screen, and toward episodes it ends the fade-out.
		if (MenuMover.menuDirection == MenuMover.MenuDirection.toMain)
		{
			DisableMe();
		}
		else if (MenuMover.menuDirection == MenuMover.MenuDirection.toEpisode)
		{
			// set the episode fadeout back to false;
			fadeOut = false;
		}
		else if (MenuMover.menuDirection == MenuMover.MenuDirection.toLevel)
		{			
			if (pagesList[currentPage].renderer.isVisible == false)
			{
				DisableMe();
			}
		}
	}

    /// <summary>
    /// Destroys items and disables component.
    /// </summary>
	void DisableMe()
	{
        // Page items and blips are removed before the component is disabled, because nothing runs
        // afterwards to remove them.
        RemoveBlipIconsList();
		RemovePreviousPageItems(currentPage, true);		
		enabled = false;
	}

    #region Xperia Controls
    private int x_selectedItem = 0;
    private int x_lastSelectedItem = 0;
    private int x_lastPage = 0;

    private Vector3 x_originalScale = Vector3.zero;
    private float x_scale = 1.7f;
    private float x_backScale = 1.2f;

    private bool x_backButtonOpen = false;

    /// <summary>
    /// Keyboard and gamepad navigation. Item i sits on page i/2 in slot i%2 of x_epItemList, so
    /// item 5 is page 2, slot 1.
    /// </summary>
    private void XperiaControls()
    {
        if (!fadeOut)
        {
            // After a page change, the selection moves onto the new page: to slot 1 if the old
            // index was past the page's first index, else to slot 0. Reaching page 1 from item 3
            // keeps 3, and from item 1 gives 2.
            if (x_lastPage != currentPage)
            {
                if (x_selectedItem > currentPage * episodeItemsPerPage)
                {
                    x_selectedItem = (currentPage * episodeItemsPerPage) + 1;
                }
                else
                {
                    x_selectedItem = (currentPage * episodeItemsPerPage);
                }

                x_lastPage = currentPage;
            }

            #region Button Press Controls
            // Next/Previous Item
            if (Input.GetKeyUp(KeyCode.LeftArrow) && targetPage == -1 && !x_backButtonOpen)
            {
                if(x_selectedItem > 0)
                    x_selectedItem--;

                // Landing on an odd index when stepping left means crossing to the previous page,
                // e.g. from 2 to 1.
                if(x_selectedItem % 2 == 1)
                    MovePagesXperia(20.0f);
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow) && targetPage == -1 && !x_backButtonOpen)
            {
                // The selection stops at the last episode.
                if(x_selectedItem < levelList.episodes.Length - 1)
                    x_selectedItem++;

                // Landing on an even index when stepping right means entering the next page.
                if(x_selectedItem % 2 == 0)
                    MovePagesXperia(-20.0f);
            }

            // Show Back Button
            if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                x_backButtonOpen = true;

                // Down moves the highlight to the back button: the item returns to base scale and
                // the button's first child grows 1.2x.
                EpisodeItem3D episodeItem = x_epItemList[(int)(x_selectedItem * .5f)].menuItems[(x_selectedItem % 2)].GetComponent<EpisodeItem3D>();
                episodeItem.infoObject.transform.localScale = x_originalScale;
                backButtonObject.transform.GetChild(0).localScale = Vector3.one * x_backScale;
            }
            else if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                x_backButtonOpen = false;

                EpisodeItem3D episodeItem = x_epItemList[(int)(x_selectedItem * .5f)].menuItems[(x_selectedItem % 2)].GetComponent<EpisodeItem3D>();
                episodeItem.infoObject.transform.localScale = x_originalScale * x_scale;
                backButtonObject.transform.GetChild(0).localScale = Vector3.one;
            }
            #endregion

            #region Select Item Effect
            // A zero x_originalScale marks that the base scale has not been captured since the
            // last reset. It is read from the selected item, then the highlight goes to the active
            // target.
            if (x_originalScale == Vector3.zero)
            {
                EpisodeItem3D episodeItem = x_epItemList[(int)(x_selectedItem * .5f)].menuItems[(x_selectedItem % 2)].GetComponent<EpisodeItem3D>();
                x_originalScale = episodeItem.infoObject.transform.localScale;

                if (x_backButtonOpen)
                {
                    backButtonObject.transform.GetChild(0).localScale = Vector3.one * x_backScale;
                }
                else
                {
                    episodeItem.infoObject.transform.localScale = x_originalScale * x_scale;
                }
            }
            else if(x_selectedItem != x_lastSelectedItem && !x_backButtonOpen)
            {
                EpisodeItem3D lastItem = x_epItemList[(int)(x_lastSelectedItem * .5f)].menuItems[(x_lastSelectedItem % 2)].GetComponent<EpisodeItem3D>();
                EpisodeItem3D nextItem = x_epItemList[(int)(x_selectedItem * .5f)].menuItems[(x_selectedItem % 2)].GetComponent<EpisodeItem3D>();

                lastItem.infoObject.transform.localScale = x_originalScale;
                nextItem.infoObject.transform.localScale = x_originalScale * x_scale;

                x_lastSelectedItem = x_selectedItem;
            }
            #endregion

            #region Start/Back Buttons
            // Select
            if (Input.GetKeyUp("joystick button 0")) // A
            {
                // The highlight scale is undone before leaving, so the next visit recaptures a
                // correct base scale.
                if (x_backButtonOpen)
                {
                    ResetSelectedScale();
                    x_backButtonOpen = false;
                    BackButtonPressed();
                }
                else
                {
                    ButtonPressed(x_selectedItem);
                }
            }
            
            // Back
            if (Input.GetKeyUp("joystick button 3")) // Y
            {
                BackButtonPressed();
            }
            #endregion
        }
    }

    /// <summary>
    /// Does nothing if no scale was captured. Clearing x_originalScale makes XperiaControls capture
    /// it again.
    /// </summary>
    private void ResetSelectedScale()
    {
        if (x_originalScale != Vector3.zero)
        {
            if (x_backButtonOpen)
            {
                backButtonObject.transform.GetChild(0).localScale = Vector3.one;
            }
            else
            {
                EpisodeItem3D episodeItem = x_epItemList[(int)(x_selectedItem * .5f)].menuItems[(x_selectedItem % 2)].GetComponent<EpisodeItem3D>();
                episodeItem.infoObject.transform.localScale = x_originalScale;
            }

            x_originalScale = Vector3.zero;
        }
    }
    #endregion
}
