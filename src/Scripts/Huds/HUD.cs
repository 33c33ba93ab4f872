/*
 * Draws the in-level HUD through the public DrawGUI: the platinum target and personal best icons
 * outside ProgressBar mode, and a remaining-hits counter with a shrinking bar outside EndInfo
 * mode. hudMode is switched by the handler methods: GameRulesInitializedHandler to StartInfo, the
 * static GameController.LevelStart event to ProgressBar, ShowLevelCompleteMenu to EndInfo. Start
 * loads textures, sizes everything from the screen, hides the child renderers and caches the two
 * danger clouds. After LevelStart, Update slides those clouds inward as Ball.HitCount nears the
 * rules' hit limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Prefab spawned at the end of the bar on the frame after PlayHitEffect, only when
    /// GameController.useStarLitHUDEffect is on.
    /// </summary>
    public GameObject effect;

    /// <summary>
    /// Starts as StartInfo, the first enum member, until a handler changes it.
    /// </summary>
    private HUDMode hudMode;

    private float startTime = 0.0f;

    private bool levelStart = false;

    /// <summary>
    /// When set and GameController.useDrawHUDBounceBar is true, this replaces the plain green bar
    /// and is cropped rather than stretched.
    /// </summary>
    public Texture2D bounceBarTexture = null;

    private GUISkin skin;
    private Font font;

    private Texture2D progressTexture;
    private Texture2D bgTexture;
    private Texture2D starTexture;
    private Texture2D pixelTexture;

    private Rect bgRect;

    private float starSize;
    private float starMargin;

    private float labelMargin;

    private int hitCount;

    /// <summary>
    /// Copied from GameRules; the star-drawing methods treat them as ascending, platinum ≤ gold ≤
    /// silver ≤ bronze, with bronze being hitLimit.
    /// </summary>
    private int targetLimitPlatinum;
    private int targetLimitGold;
    private int targetLimitSilver;
    private int targetLimitBronze;

    private int personalBest;

    private float starDiceSize;

    private float groupMargin;

    private Texture2D startInfoPlatinumTexture;
    private Texture2D startInfoBestTexture;

    private float startInfoPlatinumSize;
    private float startInfoFailSize;

    /// <summary>
    /// One-shot flag: set by PlayHitEffect, cleared by the next ProgressBar draw.
    /// </summary>
    private bool hitEffect;

    private GameRules gameRules;

    private class StarPosition
    {
        public float x;
        public float y;

        public StarPosition(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    private enum DrawDirection
    {
        RightDown,
        LeftDown,
        RightUp,
        LeftUp
    }

    private List<StarPosition> starPositions = new List<StarPosition>();

    //stars in a row - if set, every group will define a new row
    private int groupPerRow = 4;

    // Use this for initialization
    void Start()
    {
        // Removed again in OnDestroy, so the static event does not keep calling into a destroyed
        // HUD.
        GameController.LevelStart += LevelStart;

        useGUILayout = false;
        startTime = Time.time;

        //GUISkin
        skin = Resources.Load("DefaultSkin") as GUISkin;

        // Only checked for null in DrawGUI, which then re-applies the width-based font to
        // GUI.skin.
        font = GUIHelper.FetchFont();
        GUIHelper.AdjustFontSize(skin);

        //progress
        progressTexture = new Texture2D(1, 1);
        progressTexture.SetPixel(0, 0, new Color(0.0f, 1.0f, 0.0f, 1.0f));
        progressTexture.Apply();

        //background for stars
        bgTexture = new Texture2D(1, 1);
        bgTexture.SetPixel(0, 0, Color.black);
        bgTexture.Apply();

        //star
        starTexture = Resources.Load("Textures/star_full") as Texture2D;

        // Fractions of the screen taken once at start-up and not recomputed later; on 960x640
        // starSize is 14.4, starMargin 24, starDiceSize 28.8.
        starSize = 0.0225f * Screen.height;
        starMargin = 0.025f * Screen.width;

        starDiceSize = 0.03f * Screen.width;

        pixelTexture = new Texture2D(1, 1);
        pixelTexture.SetPixel(0, 0, Color.yellow);
        pixelTexture.Apply();

        // Column down the left edge for DrawStars; on 960x640 it is (0, 48, 96, 512).
        bgRect = new Rect(0.0f, 0.075f * Screen.height, 0.1f * Screen.width, 0.8f * Screen.height);

        //groupMargin
        groupMargin = 0.025f * Screen.width;

        if(LevelList.isLowResDevice)
		{
			startInfoPlatinumTexture = Resources.Load("Textures/spock_limit_24px") as Texture2D;
		
			startInfoBestTexture = Resources.Load("Textures/trophy_NOLICENSE_24px") as Texture2D;
		}
		else
		{
        	startInfoPlatinumTexture = Resources.Load("Textures/spock_limit") as Texture2D;
		
			startInfoBestTexture = Resources.Load("Textures/trophy_NOLICENSE") as Texture2D;
		}
		
        // On a 960-wide screen the icons are 48 px square and the counter band is 76.8 px tall;
        // the bar is also placed within that band.
        startInfoPlatinumSize = 0.05f * Screen.width;
        startInfoFailSize = 0.08f * Screen.width;


        // Limits may not exist yet, which is why the rules handlers read them again. Hiding here
        // means DrawGUI draws nothing until ShowHUDHandler runs.
        UpdateLimitsFromGameRules();
        HideHUDHandler();

        // Every child renderer except the three named effect objects goes into cloudsTable and is
        // switched off; ShowCloudsHandler turns them back on.
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            if (r.gameObject.name != "MovingStars" && r.gameObject.name != "StarSparkleEmitter" && r.gameObject.name != "ConfettiEmitter")
            {
                cloudsTable.Add(r);
            }
        }

        foreach (Renderer i in cloudsTable)
        {
            i.enabled = false;

            // The starting local x of each danger cloud is both its first target and its rest
            // position, which ResetDangerClouds and the clamps in Update use.
            if (i.gameObject.name == "DangerCloudR")
            {
                DangerR = i.gameObject;
                DangerRto = i.gameObject.transform.localPosition;
                DangerRmax = DangerRto.x;
            }

            if (i.gameObject.name == "DangerCloudL")
            {
                DangerL = i.gameObject;
                DangerLto = i.gameObject.transform.localPosition;
                DangerLmax = DangerLto.x;
            }
        }
    }

    void OnDestroy()
    {
        GameController.LevelStart -= LevelStart;
    }

    /// <summary>
    /// Saves GUI.color and the skin font, draws, then restores both, since DrawLevelInfo swaps
    /// GUI.skin.font to the huge font and changes colours. The hit count is sampled once per call.
    /// </summary>
    public void DrawGUI()
    {
        if (!visible)
        {
            return;
        }

        Color originalColor = GUI.color;
        Font originalFont = GUI.skin.font;

        if (font != null)
        {
            GUIHelper.AdjustFontSize(GUI.skin);
        }

        //label top margin	
        GUI.color = originalColor;

        labelMargin = 0.01f * Screen.height;
        hitCount = Ball.HitCount;

        DrawLevelInfo();

        GUI.color = originalColor;

        GUI.skin.font = originalFont;
    }

    //time passed since game started
    int GetGameTime()
    {
        // Whole seconds since Start, rounded to nearest.
        return Mathf.RoundToInt(Time.time - startTime);
    }

    private bool visible = true;

    private List<Renderer> cloudsTable = new List<Renderer>();

    void HideHUDHandler()
    {
        visible = false;
    }

    void ShowHUDHandler()
    {
        visible = true;
    }

    void ShowCloudsHandler()
    {
        if (cloudsTable.Count > 0)
            foreach (Renderer i in cloudsTable)
                i.enabled = true;
    }

    void UpdateLimitsFromGameRules()
    {
		// get limits from loaded level
		if(Camera.main)
		{
			// Reached only when a main camera exists; otherwise, or when no rules are returned,
			// the limits keep their previous values, zero at first.
			gameRules = GameController.GetGameRules();
			
			if(gameRules)
			{
				targetLimitBronze = gameRules.hitLimit;
		        targetLimitSilver = gameRules.hitTargetSilver;
		        targetLimitGold = gameRules.hitTargetGold;
		        targetLimitPlatinum = gameRules.hitTargetPlatinum;
		        personalBest = gameRules.GetPersonalBest();
			}
		}
		
    }

    void GameRulesInitializedHandler()
    {
        UpdateLimitsFromGameRules();

        hudMode = HUDMode.StartInfo;
    }

    /// <summary>
    /// Fired by the static event; arming levelStart lets Update start moving the clouds.
    /// </summary>
    void LevelStart()
    {
        levelStart = true;

        ResetDangerClouds();

        hudMode = HUDMode.ProgressBar;
    }

    void ShowLevelCompleteMenu()
    {
        UpdateLimitsFromGameRules();

        hudMode = HUDMode.EndInfo;
    }

    enum HUDMode
    {
        StartInfo,
        ProgressBar,
        EndInfo
    }

    /// <summary>
    /// Appends without clearing; subtracting starSize keeps every star inside bgRect.
    /// </summary>
    void RandomizeStarPositions(int starCount)
    {
        for (int i = 0; i < starCount; i++)
        {
            float x = UnityEngine.Random.Range(bgRect.xMin, bgRect.xMax - starSize);
            float y = UnityEngine.Random.Range(bgRect.yMin, bgRect.yMax - starSize);

            StarPosition starPosition = new StarPosition(x, y);

            starPositions.Add(starPosition);
        }
    }

    void DrawLevelInfo()
    {
        Color originalColor = GUI.color;
        Vector2 labelSize;

        // Both icons sit 1% from the right edge; the best icon is one icon height plus labelMargin
        // below the platinum one.
        Rect platinumRect = new Rect(0.99f * Screen.width - startInfoPlatinumSize, 0, startInfoPlatinumSize, startInfoPlatinumSize);
        Rect platinumBestRect = new Rect(0.99f * Screen.width - startInfoPlatinumSize, startInfoPlatinumSize + labelMargin, startInfoPlatinumSize, startInfoPlatinumSize);


        if (hudMode != HUDMode.ProgressBar)
        {
            //PLATINUM
            GUI.DrawTexture(platinumRect, startInfoPlatinumTexture);

            string platinumLabel = targetLimitPlatinum.ToString(CultureInfo.InvariantCulture);
            labelSize = GUIHelper.CalculateLabelSize(platinumLabel);
            GUI.color = Color.black;
            // The label's right edge touches the icon's left edge, centred on it vertically;
            // height / 2 is enough because platinumRect.y is 0.
            GUI.Label(new Rect(platinumRect.x - labelSize.x, platinumRect.height / 2 - labelSize.y / 2, labelSize.x, labelSize.y), platinumLabel);
            GUI.color = originalColor;

            //PERSONAL BEST
            string bestLabel = "-";
            // Zero or a negative best is shown as "-".
            if (personalBest > 0)
            {
                bestLabel = personalBest.ToString(CultureInfo.InvariantCulture);
            }

            GUI.DrawTexture(platinumBestRect, startInfoBestTexture);

            labelSize = GUIHelper.CalculateLabelSize(bestLabel);
            GUI.color = Color.black;
            GUI.Label(new Rect(platinumBestRect.x - labelSize.x, platinumBestRect.y + platinumBestRect.height / 2 - labelSize.y / 2, labelSize.x, labelSize.y), bestLabel);
            GUI.color = originalColor;
        }

        if (hudMode != HUDMode.EndInfo)
        {
            // Needs gameRules to be set. The counter shows remaining hits minus one: before the
            // start hitLimit 10 shows 9; in play with 3 hits it shows 6.
            int startCount = gameRules.hitLimit - 1;

            if (hudMode == HUDMode.ProgressBar)
            {
                startCount = gameRules.hitLimit - hitCount - 1;
            }
            // Swaps the skin font to the huge size; DrawGUI puts the original back afterwards.
            GUIHelper.AdjustHugeFont(GUI.skin);

            //FAIL
            string hugeLabel = startCount.ToString(CultureInfo.InvariantCulture);
            labelSize = GUIHelper.CalculateLabelSize(hugeLabel);
            GUI.color = Color.black;
            GUI.Label(new Rect(labelMargin * 2, startInfoFailSize / 2 - labelSize.y / 2, labelSize.x, labelSize.y), hugeLabel);
            GUI.color = originalColor;

            if (hudMode == HUDMode.ProgressBar)
            {
                // Share of hits left: 3 of 10 used gives 0.7. On 960x640 barStart is 105.6,
                // labelMargin 6.4, barWidth 848, so the bar is 593.6 px wide.
                float barFilledFactor = 1 - (float)hitCount / (float)gameRules.hitLimit;

                float barStart = Screen.width * 0.11f;
                float barWidth = Screen.width - barStart - labelMargin;
                float height = Screen.height * 0.05f;

                // Vertically centred at 40% of the counter band's height.
                Rect progressBarRect = new Rect(barStart, startInfoFailSize * 0.4f - height / 2, barWidth * barFilledFactor, height);

                if (bounceBarTexture && GameController.useDrawHUDBounceBar)
                {
                    // The group clips to the filled width while the texture is drawn at full
                    // width, so it is cropped, not squashed.
                    GUI.BeginGroup(progressBarRect);
                    GUI.DrawTexture(new Rect(0, 0, barWidth, height), bounceBarTexture);
                    GUI.EndGroup();
                }
                else
                {
                    GUI.DrawTexture(progressBarRect, progressTexture);
                }

                // Cleared before spawning, so one PlayHitEffect spawns at most one effect.
                if (hitEffect)
                {
                    hitEffect = false;

                    if (effect && GameController.useStarLitHUDEffect)
                    {
                        // Screen coordinates here have their origin at the bottom, so
                        // Screen.height - height lands near the top; the depth is 2 units past the
                        // near clip plane.
                        Instantiate(effect, Camera.main.ScreenToWorldPoint(new Vector3(barStart + barWidth * barFilledFactor, Screen.height - height, Camera.main.nearClipPlane + 2.0f)), Quaternion.identity);
                    }
                }
            }
        }
    }

    public void PlayHitEffect()
    {
        hitEffect = true;
    }

    /// <summary>
    /// Draws one star per remaining hit at the stored positions, so starPositions must hold at
    /// least hitLimit - hitCount entries; the backdrop is drawn only when there are positions.
    /// </summary>
    void DrawStars()
    {
        hitCount = Ball.HitCount;

        if (starPositions.Count > 0)
        {
            GUI.DrawTexture(bgRect, bgTexture);
        }

        if (gameRules.hitLimit - hitCount > starPositions.Count)
        {
            starPositions.RemoveAt(0);
        }

        for (int i = 0; i < (gameRules.hitLimit - hitCount); i++)
        {
            float x = starPositions[i].x;
            float y = starPositions[i].y;

            GUI.DrawTexture(new Rect(x, y, starSize, starSize), starTexture);
        }
    }

    /// <summary>
    /// Top-left tier, growing right and down; it shows the hits left under the platinum limit and
    /// vanishes once that limit is passed.
    /// </summary>
    void DrawPlatinumStars()
    {
        if (hitCount <= targetLimitPlatinum)
        {
            Rect groupRect = new Rect(0.025f * Screen.width, 0.025f * Screen.height, 0.2f * Screen.width, 0.2f * Screen.height);

            int starCount = targetLimitPlatinum - hitCount;


            DrawStarGroup(groupRect, starCount, DrawDirection.RightDown);
        }
    }

    void DrawGoldStars()
    {
        if (hitCount <= targetLimitGold)
        {
            Rect groupRect = new Rect(0.975f * Screen.width - starDiceSize, 0.025f * Screen.height, 0.2f * Screen.width, 0.2f * Screen.height);

            // Shows the full gold band while platinum is still reachable, then the hits left: with
            // platinum 5 and gold 8, 3 hits show 3 stars, 6 hits show 2.
            int starCount = targetLimitGold - targetLimitPlatinum;

            if (hitCount > targetLimitPlatinum)
            {
                starCount = targetLimitGold - hitCount;
            }

            DrawStarGroup(groupRect, starCount, DrawDirection.LeftDown);
        }
    }

    void DrawSilverStars()
    {
        if (hitCount <= targetLimitSilver)
        {
            // Bottom-left corner, growing right and up; the bronze tier below mirrors this from
            // the bottom-right, growing left and up. Only x and y of groupRect are used.
            Rect groupRect = new Rect(0.025f * Screen.width, 0.975f * Screen.height - starDiceSize, 0.2f * Screen.width, 0.2f * Screen.height);

            int starCount = targetLimitSilver - targetLimitGold;

            if (hitCount > targetLimitGold)
            {
                starCount = targetLimitSilver - hitCount;
            }

            DrawStarGroup(groupRect, starCount, DrawDirection.RightUp);
        }
    }

    void DrawBronzeStars()
    {
        if (hitCount <= targetLimitBronze)
        {
            Rect groupRect = new Rect(0.975f * Screen.width - starDiceSize, 0.975f * Screen.height - starDiceSize, 0.2f * Screen.width, 0.2f * Screen.height);

            int starCount = targetLimitBronze - targetLimitSilver;

            if (hitCount > targetLimitSilver)
            {
                starCount = targetLimitBronze - hitCount;
            }

            DrawStarGroup(groupRect, starCount, DrawDirection.LeftUp);
        }
    }

    /// <summary>
    /// Splits the stars into full dice of five plus one partial die, stepping each die starDiceSize
    /// + groupMargin along x from groupRect.x, and starting a new row, groupMargin + starSize down
    /// or up, every groupPerRow dice. With 23 stars and 4 per row, four full dice fill row one and
    /// a three-star die starts row two.
    /// </summary>
    void DrawStarGroup(Rect groupRect, int stars, DrawDirection direction)
    {
        // Zero or negative counts draw nothing: -3 / 5 is 0 and -3 % 5 is -3, so no loop runs.
        int diceCount = stars / 5; //5 points
        int diceRemainder = stars % 5;

        float startY = groupRect.y;

        // The two branches differ only in whether a last die carrying the remainder is added after
        // the full ones.
        if (diceRemainder > 0)
        {
            if (direction == DrawDirection.RightDown || direction == DrawDirection.RightUp)
            {
                for (int i = 0; i < diceCount + 1; i++)
                {
                    // i is never 0 here, so the first row always stays at groupRect.y.
                    if (i > 0 && (i % groupPerRow == 0))
                    {
                        if (direction == DrawDirection.RightDown)
                        {
                            startY += groupMargin + starSize;
                        }
                        else
                        {
                            startY -= groupMargin + starSize;
                        }

                    }

                    if (i == diceCount)
                    {
                        DrawStarDice(new Rect(groupRect.x + ((i % groupPerRow) * groupMargin) + ((i % groupPerRow) * starDiceSize), startY, starDiceSize, starDiceSize), diceRemainder);
                    }
                    else
                    {
                        DrawStarDice(new Rect(groupRect.x + ((i % groupPerRow) * groupMargin) + ((i % groupPerRow) * starDiceSize), startY, starDiceSize, starDiceSize), 5);
                    }
                }
            }
            else if (direction == DrawDirection.LeftDown || direction == DrawDirection.LeftUp)
            {
                for (int i = 0; i < diceCount + 1; i++)
                {
                    if (i > 0 && (i % groupPerRow == 0))
                    {
                        if (direction == DrawDirection.LeftDown)
                        {
                            startY += groupMargin + starSize;
                        }
                        else
                        {
                            startY -= groupMargin + starSize;
                        }
                    }

                    if (i == diceCount)
                    {
                        DrawStarDice(new Rect(groupRect.x - ((i % groupPerRow) * groupMargin) - ((i % groupPerRow) * starDiceSize), startY, starDiceSize, starDiceSize), diceRemainder);
                    }
                    else
                    {
                        DrawStarDice(new Rect(groupRect.x - ((i % groupPerRow) * groupMargin) - ((i % groupPerRow) * starDiceSize), startY, starDiceSize, starDiceSize), 5);
                    }
                }
            }
        }
        else
        {
            if (direction == DrawDirection.RightDown || direction == DrawDirection.RightUp)
            {
                for (int i = 0; i < diceCount; i++)
                {
                    if (i > 0 && (i % groupPerRow == 0))
                    {
                        if (direction == DrawDirection.RightDown)
                        {
                            startY += groupMargin + starSize;
                        }
                        else
                        {
                            startY -= groupMargin + starSize;
                        }

                    }

                    DrawStarDice(new Rect(groupRect.x + ((i % groupPerRow) * groupMargin) + ((i % groupPerRow) * starDiceSize), startY, starDiceSize, starDiceSize), 5);
                }
            }
            else if (direction == DrawDirection.LeftDown || direction == DrawDirection.LeftUp)
            {
                for (int i = 0; i < diceCount; i++)
                {
                    if (i > 0 && (i % groupPerRow == 0))
                    {
                        if (direction == DrawDirection.LeftDown)
                        {
                            startY += groupMargin + starSize;
                        }
                        else
                        {
                            startY -= groupMargin + starSize;
                        }
                    }

                    DrawStarDice(new Rect(groupRect.x - ((i % groupPerRow) * groupMargin) - ((i % groupPerRow) * starDiceSize), startY, starDiceSize, starDiceSize), 5);
                }
            }
        }
    }

    /// <summary>
    /// Five star slots: the centre and four corners inset by starMargin, lit in dice-face patterns;
    /// counts outside 1–5 draw nothing.
    /// </summary>
    void DrawStarDice(Rect diceRect, int stars)
    {
        Rect centerStarRect = new Rect(diceRect.x + diceRect.width / 2 - starSize / 2, diceRect.y + diceRect.height / 2 - starSize / 2, starSize, starSize);
        Rect starTL = new Rect(diceRect.x + starMargin - starSize / 2, diceRect.y + starMargin - starSize / 2, starSize, starSize);
        Rect starBL = new Rect(diceRect.x + starMargin - starSize / 2, diceRect.yMax - starMargin - starSize / 2, starSize, starSize);
        Rect starTR = new Rect(diceRect.xMax - starMargin - starSize / 2, diceRect.y + starMargin - starSize / 2, starSize, starSize);
        Rect starBR = new Rect(diceRect.xMax - starMargin - starSize / 2, diceRect.yMax - starMargin - starSize / 2, starSize, starSize);

        switch (stars)
        {
            case 5:
                GUI.DrawTexture(starTL, starTexture);
                GUI.DrawTexture(starBL, starTexture);
                GUI.DrawTexture(centerStarRect, starTexture);
                GUI.DrawTexture(starTR, starTexture);
                GUI.DrawTexture(starBR, starTexture);
                break;
            case 4:
                GUI.DrawTexture(starTL, starTexture);
                GUI.DrawTexture(starBL, starTexture);
                GUI.DrawTexture(starTR, starTexture);
                GUI.DrawTexture(starBR, starTexture);
                break;
            case 3:
                GUI.DrawTexture(starTL, starTexture);
                GUI.DrawTexture(centerStarRect, starTexture);
                GUI.DrawTexture(starBR, starTexture);
                break;
            case 2:
                GUI.DrawTexture(starTL, starTexture);
                GUI.DrawTexture(starBR, starTexture);
                break;
            case 1:
                GUI.DrawTexture(centerStarRect, starTexture);
                break;
        }
    }

    private int lastHitCount = 0;

    /// <summary>
    /// Only the targets and lastHitCount are reset here; Update moves the objects toward the
    /// targets only once half the hits are used.
    /// </summary>
    private void ResetDangerClouds()
    {
        lastHitCount = 0;
        DangerLto.x = DangerLmax;
        DangerRto.x = DangerRmax;
    }

    private GameObject DangerR;
    private GameObject DangerL;

    private Vector3 DangerRto;
    private Vector3 DangerLto;

    private float DangerRmax;
    private float DangerLmax;

    /// <summary>
    /// Does nothing until LevelStart has fired and both clouds were found; gameRules must then be
    /// set.
    /// </summary>
    public void Update()
    {
        if (!levelStart)
            return;

        if (DangerL && DangerR)
        {
            int hit = Ball.HitCount;
            int tolimit = gameRules.hitLimit - hit;

            float MaxMove = 6.0f;

            // Danger zone: at most half the limit is left; with hitLimit 10 that means 5 or more
            // hits.
            if ((tolimit <= gameRules.hitLimit * 0.5f))
            {
                if (hit > lastHitCount)
                {
                    // The inward move grows linearly over the second half: with hitLimit 10, 5
                    // hits gives 0, 8 hits gives 0.6 × 6 = 3.6, 10 hits gives 6 units.
                    float part = 1.0f - (1.0f / (gameRules.hitLimit * 0.5f)) * tolimit;
                    float move = part * MaxMove;
                    // The clamps keep each cloud within MaxMove of its rest x even when hits pass
                    // the limit and part exceeds 1; left moves +x, right moves -x.
                    DangerLto.x = Mathf.Clamp(DangerLmax + move, DangerLmax, DangerLmax + MaxMove);
                    DangerRto.x = Mathf.Clamp(DangerRmax - move, DangerRmax - MaxMove, DangerRmax);
                    // Recomputed only on a new hit, not every frame.
                    lastHitCount = hit;
                }
            }

            if ((tolimit <= gameRules.hitLimit * 0.5f))
            {
                if (DangerL.transform.localPosition != DangerLto)
                    DangerL.transform.localPosition = Vector3.Lerp(DangerL.transform.localPosition, DangerLto, Time.deltaTime * 4.0f);
                if (DangerR.transform.localPosition != DangerRto)
                    DangerR.transform.localPosition = Vector3.Lerp(DangerR.transform.localPosition, DangerRto, Time.deltaTime * 4.0f);
            }
        }
    }
}
