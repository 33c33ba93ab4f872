/*
 * Each frame, this follows the device's physical orientation, keeps the screen locked to whichever
 * landscape side was last seen, and raises a static event when that side changes. Pause, input and
 * sound flags are static, so they are shared across all instances. Pause freezes time and blocks
 * input, and UnPause undoes both. DisableSounds saves the listener volume and mutes it, and
 * EnableSounds puts the saved volume back.
 */
using UnityEngine;

public class LCSceneBase : MonoBehaviour {

    public delegate void DeviceOrientationChangedDelegate(DeviceOrientation newOrientation);
    public static event DeviceOrientationChangedDelegate DeviceOrientationChanged;

    /// <summary>
    /// Starts at LandscapeLeft, so a device already reporting LandscapeLeft at launch raises no
    /// event.
    /// </summary>
    private static DeviceOrientation lastDeviceOrientation = DeviceOrientation.LandscapeLeft;
    public static DeviceOrientation LastDeviceOrientation{get{return lastDeviceOrientation;}}
    private static bool receiveInput = true;
    public static bool Paused{get {return paused;}}
    public static bool ReceiveInput{get {return receiveInput;}}
    public static bool SoundsEnabled{get{return soundsEnabled;}}

    private static bool soundsEnabled = true;
    private static bool paused = false;
    private float storedTimeScale = 1.0f;
    private static float prevAudioVolume = 0.0f;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        SetOrientation();
    }

    void SetOrientation()
    {
        if (Input.deviceOrientation != lastDeviceOrientation)
        {
            // Portrait, face-up, face-down and unknown readings are ignored, which keeps the
            // previous landscape side; tilting to Portrait and back to LandscapeLeft therefore
            // raises nothing.
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            {
                lastDeviceOrientation = Input.deviceOrientation;

                if (lastDeviceOrientation == DeviceOrientation.LandscapeLeft)
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                else
                    Screen.orientation = ScreenOrientation.LandscapeRight;

                // The null check skips invoking the event when nothing is subscribed.
                if (DeviceOrientationChanged != null)
                    DeviceOrientationChanged(lastDeviceOrientation);

            }

        }
    }

    public void EnableInput()
    {
        receiveInput = true;
    }

    public void DisableInput()
    {
        receiveInput = false;
    }

    void Pause()
    {
        // This guard stops a second Pause from storing the already-zero time scale, which UnPause
        // would otherwise restore.
        if (paused == true)
            return;

        storedTimeScale = Time.timeScale;
        Time.timeScale = 0;
        paused = true;

        DisableInput();
    }

    void UnPause()
    {
        if (paused == false)
            return;

        Time.timeScale = storedTimeScale;
        paused = false;

        EnableInput();
    }

    void EnableSounds()
    {
        AudioListener.volume = prevAudioVolume;
        soundsEnabled = true;
    }

    void DisableSounds()
    {
        // The volume is kept in a static field, so EnableSounds on any instance restores it.
        prevAudioVolume = AudioListener.volume;
        AudioListener.volume = 0.0f;
        soundsEnabled = false;
    }

}
