/*
 * A tile for one level in a 3D menu. Initialize stores the star count, id, enabled flag, label and
 * font size. It then picks the background material (icon, lock or skipped), maps a one- or
 * two-character numeric label onto the two digit renderers through the digits array, and shows the
 * earned stars through SetStars. Start layers the star and digit render queues above the
 * background's so they draw on top of it. Once Initialize has run, OnEnable replays it from the
 * stored fields, so a tile that is deactivated and reactivated keeps its look.
 */
using UnityEngine;

public class LevelItem3D : MenuItem3D {

    public GameObject starObject1;
    public GameObject starObject2;
    public GameObject starObject3;
    public GameObject starObject4;
    public GameObject digit1;
    public GameObject digit2;
    public Material iconMaterial;
    public Material lockMaterial;
    public Material skippedMaterial;
	public Material lowResStartObject4;
    public GameObject background;
    /// <summary>
    /// Indexed by the parsed label character, so entries 0–9 must be filled; a label character that
    /// is not a digit makes int.Parse throw inside Initialize.
    /// </summary>
    public Texture[] digits = new Texture[10];

    int numStars;
    bool skipped;
    bool initialized;
        
    public int NumStars {
        get { return numStars; }
        set { numStars = value; }
    }

    void Start() {
        // Offsets from the background's queue put stars 1–3 at +1..+3, the bonus star at +5 and
        // the digits at +6 and +7, so each later entry draws over the earlier ones.
        starObject1.renderer.material.renderQueue = background.renderer.material.renderQueue + 1;
        starObject2.renderer.material.renderQueue = background.renderer.material.renderQueue + 2;
        starObject3.renderer.material.renderQueue = background.renderer.material.renderQueue + 3;
        starObject4.renderer.material.renderQueue = background.renderer.material.renderQueue + 5;
        digit1.renderer.material.renderQueue = background.renderer.material.renderQueue + 6;
        digit2.renderer.material.renderQueue = background.renderer.material.renderQueue + 7;
    }

    void OnEnable() {
        if (initialized) {
            // The stored skipped flag is passed back as canBeSkipped, so a skipped tile (0 stars)
            // comes back skipped.
            Initialize(numStars, id, itemEnabled, levelText, skipped, textSize);
        }
    }

    public void Initialize(int numStars, byte id, bool enabled, string text, bool canBeSkipped, int fontSize) {
        // All four stars are switched on first so that SetStars only has to hide the ones not
        // earned.
        starObject1.renderer.enabled = true;
        starObject2.renderer.enabled = true;
        starObject3.renderer.enabled = true;
        starObject4.renderer.enabled = true;

        //Set star types per now
        this.numStars = numStars;
        this.id = id;
        itemEnabled = enabled;
        levelText = text;
        textSize = fontSize;
        // A tile is skipped only when skipping is allowed and it has no stars; for example
        // canBeSkipped with 0 stars gives skipped, while canBeSkipped with 2 stars does not.
        if(canBeSkipped) {
            if (numStars == 0) {
                skipped = true;

            }
            else {
                skipped = false;
            }
        }
        else {
            skipped = false;
        }

        if (itemEnabled) {
            background.renderer.material = iconMaterial;
        }
        else {
            background.renderer.material = lockMaterial;
        }

        if (levelText != string.Empty) {
            //Character split if there are 2
            if (levelText.Length == 2) {
                // With two characters, digit1 shows the second character and digit2 the first; for
                // example "12" puts digits[2] on digit1 and digits[1] on digit2.
                int digit1Nr = int.Parse(levelText.Substring(1, 1));
                int digit2Nr = int.Parse(levelText.Substring(0, 1));
                digit1.renderer.material.mainTexture = digits[digit1Nr];
                digit2.renderer.material.mainTexture = digits[digit2Nr];
            }
            else if (levelText.Length == 1) {
                int digit1Nr = int.Parse(levelText.Substring(0, 1));
                digit1.renderer.material.mainTexture = digits[digit1Nr];
                digit2.renderer.enabled = false;
            }
            else {
                // For a longer label the error is logged and both digit textures keep whatever
                // they showed before.
                Debug.LogError("LevelItem3D text is longer than 2 characters");
            }
        }
        else {
            digit1.renderer.enabled = false;
            digit2.renderer.enabled = false;
        }

        //Star setting
        SetStars();

        //Skipped level rendering change
        if (itemEnabled && skipped) {
            // This runs after the icon/lock choice so it overrides the icon material, and only on
            // enabled tiles.
            background.renderer.material = skippedMaterial;
        }

        //Mark item to be initialized
        initialized = true;
    }

    /// <summary>
    /// A disabled tile hides every star. 0 or -1 stars hide all four, 1 keeps star 1, 2 keeps stars
    /// 1–2, any other value keeps stars 1–3, and star 4 stays only for exactly 4; for example 4
    /// shows all four and 3 shows three.
    /// </summary>
    void SetStars() {
        if (!itemEnabled) {
            starObject1.renderer.enabled = false;
            starObject2.renderer.enabled = false;
            starObject3.renderer.enabled = false;
            starObject4.renderer.enabled = false;
            return;
        }

        //One of these two has to be set
        if (numStars == 0) {
            starObject1.renderer.enabled = false;
            starObject2.renderer.enabled = false;
            starObject3.renderer.enabled = false;
            starObject4.renderer.enabled = false;
        }
        else if (numStars == 1) {
            starObject2.renderer.enabled = false;
            starObject3.renderer.enabled = false;
        }
        else if (numStars == 2) {
            starObject3.renderer.enabled = false;
        }
        else if (numStars == -1) {
            starObject1.renderer.enabled = false;
            starObject2.renderer.enabled = false;
            starObject3.renderer.enabled = false;
            starObject4.renderer.enabled = false;
        }

        //Extra star for beating bonus
        if (numStars != 4) {
            starObject4.renderer.enabled = false;
        }
    }
}
