/*
 * Scrolls a credits object along world Z toward a point 16 units past its start, with a slow
 * automatic roll plus drag input, and returns to the main menu when the roll ends or back is
 * pressed. Start caches the credits object, its tint colour and the two end points. OnEnable
 * resets the scroll and fade state each time the component is enabled. Update turns drag deltas
 * into a decaying speed, advances the shared lerp position, and detects the end of the roll. Each
 * exit path sets alpha to 1, so FadeOut runs every frame until alpha drops to zero, then activates
 * the main menu, restores the credits and disables the component.
 */
using UnityEngine;

public class Credits3D : MonoBehaviour {

	/// <summary>
	/// Alpha removed per second in FadeOut, so a fade from 1 lasts about a third of a second.
	/// </summary>
	const float SCREEN_FADE_SPEED = 3.0f;

    private GUISkin skin;

	/// <summary>
	/// Countdown for the exit fade; any value above zero makes Update call FadeOut.
	/// </summary>
	float alpha = 0;
	bool fadeIn = true;
	bool credistRolled = false;
	
	/// <summary>
	/// Lerp fraction per second for the automatic roll: at 0.05 a full pass from 0 to 1 takes 20
	/// seconds, or 4 seconds while held (five times faster).
	/// </summary>
	float textRollSpeed = 0.05f;
	
	private GameObject CreditsObject = null;
	private Color cOriginalColor;
	
	private Vector3 cStartPos = Vector3.zero;
	private Vector3 cEndPos = Vector3.zero;
	
	//Map Menu Drag
	bool pressed = false;
	
	public GameObject backButton;		//For Xperia PLAY
	bool drawButton = false;
	
	/// <summary>
	/// Set by the first press and cleared on mouse release; while set, drag input moves the
	/// credits, and blocked input returns from Update early.
	/// </summary>
	bool scrollEnabled = false;
	/// <summary>
	/// Drag velocity in lerp units per frame; multiplied by 0.8 on each scrolling frame, so it
	/// roughly halves every three frames (0.8^3 = 0.512).
	/// </summary>
	float currentTranslationSpeed = 0.0f;
	/// <summary>
	/// Interpolation factor between cStartPos and cEndPos, advanced by both drag and the automatic
	/// roll.
	/// </summary>
	float scrollLerpPos = 0.0f;

	void Start ()
	{
		CreditsObject = GameObject.Find("Credits");
		if(!CreditsObject)
			Debug.LogError("No Credist object found");
		else
		{
			// Keeping the original colour lets SetAlphaTo change only the alpha channel.
			cOriginalColor = CreditsObject.renderer.material.GetColor("_TintColor");
			
			cStartPos = CreditsObject.transform.position;
			cEndPos = cStartPos + new Vector3(0, 0, 16.0f);
			
			SetAlphaTo(1.0f);
		}
	}
	
	void OnEnable()
	{
		GameController.GetSocialHUD().HideButtons();
		
		scrollEnabled = false;
		scrollLerpPos = 0.0f;
		fadeIn = true;
		alpha = 0;
		useGUILayout = false;
		credistRolled = false;
		// The skin is reloaded on every enable; OnGUI draws the button with its StartButton style.
		skin = Resources.Load("DefaultSkin") as GUISkin;
		GUIHelper.AdjustFontSize(skin);
	}
	
	void SceneDrag(float delta)
	{
		// Converts a pixel delta to lerp speed: a 100-pixel drag on a 1000-pixel-high screen adds
		// 100 * 0.0015 * 0.04 = 0.006.
		float speed = delta * (1.5f / Screen.height) * 0.04f;
		currentTranslationSpeed += speed;
	}



    void OnGUI()
    {
        // drawButton turns true two seconds after enabling, through ButtonInvoke, and false once
        // FadeOut runs.
        if(!drawButton)
			return;
			
		// With buttonAlpha fixed at 1, the offset terms are zero and the button is a square 10% of
		// screen width, placed at 85% across and 80% down.
		float buttonAlpha = 1.0f;
        float size = 0.1f * Screen.width;

        if (GUI.Button(new Rect(0.85f * Screen.width + size * (1.0f - buttonAlpha) * 0.5f,
            0.8f * Screen.height + size * (1.0f - buttonAlpha) * 0.5f, size * buttonAlpha, size * buttonAlpha),
            string.Empty, skin.GetStyle("StartButton")))
        {
            if (LevelList.confirmDialogVisible == false)
            {
                GameController.PlayClick();
                alpha = 1f;
                MenuMover.menuDirection = MenuMover.MenuDirection.toMain;
            }
        }
    }

	// Update is called once per frame
	void Update ()
	{
	
		//ALLOW 'BACK' ON SONY XPERIA
		if(LevelList.isSonyXperia && LCSceneBase.ReceiveInput)
		{
			if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp("joystick button 3") || Input.GetKeyUp("joystick button 0"))
			{
				GameController.PlayClick();
                alpha = 1f;
                MenuMover.menuDirection = MenuMover.MenuDirection.toMain;
			}
		}
		
		
		// Recomputed every frame: true only while the mouse is held or a touch is stationary.
		pressed = false;
		
		if(!scrollEnabled && pressStarted())
		{
			scrollEnabled = true;
		}
		
		
		
		if(scrollEnabled)
		{
			
			if(!LCSceneBase.ReceiveInput)
				return;
			
			if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			{
				if(Input.GetMouseButton(0))
				{
					pressed = true;
					SceneDrag(Input.GetAxis("Mouse Y") * 20);
				}
				
				if(Input.GetMouseButtonUp(0))
				{
					scrollEnabled = false;
				}
			}
			else
			{
				foreach(Touch touch in Input.touches)
				{
					if(touch.phase == TouchPhase.Moved)
					{
						SceneDrag(touch.deltaPosition.y);
					}
					else if(touch.phase == TouchPhase.Stationary)	//Hold still
					{
						pressed = true;			
					}
					
				}
			}
			
			scrollLerpPos += currentTranslationSpeed;
			// Only this drag path clamps, keeping the factor between 0.1 and 1.
			scrollLerpPos = Mathf.Clamp(scrollLerpPos, 0.1f, 1.0f);
			CreditsObject.transform.position = Vector3.Lerp(cStartPos, cEndPos, scrollLerpPos);
			currentTranslationSpeed *= 0.8f;
		}
		
		if(CreditsObject && CreditsObject.renderer.enabled)
		{
			// Holding speeds the roll fivefold unless drag speed has reached 1 or more.
			if(pressed && currentTranslationSpeed < 1.0f)
			{
				scrollLerpPos += Time.deltaTime * textRollSpeed * 5.0f;
			}
			else
			{
				scrollLerpPos += Time.deltaTime * textRollSpeed;	
			}
			CreditsObject.transform.localPosition = Vector3.Lerp(cStartPos, cEndPos, scrollLerpPos);
		}
		
		if(!pressed)
		{
			//Change Menu when the credists roll is over
			if(CreditsObject.transform.position.z > gameObject.transform.position.z && 
				!CreditsObject.renderer.isVisible)
			{
				SetAlphaTo(0.0f);
				credistRolled = true;	
			}
			//Roll Again
			if(credistRolled && alpha == 0.0f)
			{
				CreditsObject.transform.position = cStartPos;
				
				alpha = 1.0f;
                MenuMover.menuDirection = MenuMover.MenuDirection.toMain;
			}
		}
		
		// fadeIn is cleared inside FadeIn, so the button is scheduled only once per enable.
		if(fadeIn)
			FadeIn();
		
		if(alpha > 0)
			FadeOut();
		
		
		// Back also works while scene input is blocked.
		if(Input.GetKeyUp(KeyCode.Escape) && LevelList.isSonyXperia && !LCSceneBase.ReceiveInput)
		{
			GameController.PlayClick();
			alpha = 1.0f;
            MenuMover.menuDirection = MenuMover.MenuDirection.toMain;
		}
	}
	
	void SetAlphaTo(float a)
	{
		CreditsObject.renderer.material.SetColor("_TintColor", new Color(cOriginalColor.r, cOriginalColor.g, cOriginalColor.b, a));
	}
	
	void FadeIn()
	{
		fadeIn = false;
		Invoke("ButtonInvoke", 2.0f);
	}
	
	void ButtonInvoke()
	{
		CancelInvoke("ButtonInvoke");
		drawButton = true;
	}
	
	void FadeOut()
	{
		drawButton = false;
		
		alpha -= SCREEN_FADE_SPEED * Time.deltaTime;
		// Once the roll has finished the credits are already transparent, so the material is left
		// alone.
		if(!credistRolled)
			SetAlphaTo(alpha);
		
		// Restores position and full opacity so the next enable starts fresh, then disables this
		// component.
		if(alpha <= 0.0f)
		{
			GameController.ActivateMenu(GameController.TargetMenu.Main);
			CreditsObject.transform.position = cStartPos;
			
			SetAlphaTo(1.0f);
			enabled = false;
		}
	}

	bool pressStarted()
	{
		// On mobile, a press starts only when the first touch begins this frame.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				
				return touch.phase == TouchPhase.Began;
			}
			else
				return false;
		}
		else
		{
			return Input.GetMouseButtonDown(0);		
		}
	}
}
