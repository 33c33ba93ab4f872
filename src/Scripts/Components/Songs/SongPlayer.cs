/*
 * Picks the clip for each call of NextSound. Until the start condition is met it returns a random
 * clip from the library's sample list, then the loaded song's notes one per call, then random
 * clips again. Start fills a note-name-to-clip table that both paths read through FetchClip.
 * LoadSong must succeed before NextSound returns anything but defaultPoing.
 */
using UnityEngine;
using System.Collections.Generic;
public class SongPlayer : MonoBehaviour
{
    public AudioClip defaultPoing;
    private string[] notes;
    private string[] randomSounds;
    private int lastNote;
    private bool songOK;
    private bool playingSong;
    public int startCount;
    int startSong = 1;
    SongLibrary songLib; // Library which holds all the sound and song info
    string levelSong; // the song which is playing currently
    public int songInterveal = 5;
    /// <summary>
    /// Keys are upper-case note names plus an octave digit, e.g. "FIS2". FetchClip upper-cases its
    /// input, so song text may use either case.
    /// </summary>
    Dictionary<string, AudioClip> octave = new Dictionary<string, AudioClip>();
    string[] keys = { "C", "CIS", "D", "DIS", "E", "F", "FIS", "G", "GIS", "A", "AIS", "H" };

    void Start()
    {
        // y takes 1 and 2, so these loops add 24 entries, C1 to H2. The six Add calls after them
        // add the low notes and C3. Add throws on a duplicate key, so Start must run only once.
        for (int y = 1; y < 3; y++)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                octave.Add(keys[i] + y, (AudioClip)Resources.Load("Octave/" + keys[i] + y, typeof(AudioClip)));
            }
        }

        octave.Add("A0", (AudioClip)Resources.Load("Octave/A0", typeof(AudioClip)));
        octave.Add("AIS0", (AudioClip)Resources.Load("Octave/Ais0", typeof(AudioClip)));
        octave.Add("G0", (AudioClip)Resources.Load("Octave/G0", typeof(AudioClip)));
        octave.Add("GIS0", (AudioClip)Resources.Load("Octave/Gis0", typeof(AudioClip)));
        octave.Add("H0", (AudioClip)Resources.Load("Octave/H0", typeof(AudioClip)));
        octave.Add("C3", (AudioClip)Resources.Load("Octave/C3", typeof(AudioClip)));
        
        songLib = new SongLibrary();

        // This fetches the Random samples, and splits them, to be played in order.

        string randomClips = songLib.GetRandomSamples().Replace(" ", string.Empty);
        // e.g. "C1, E1,G1" becomes ["C1","E1","G1"] once spaces are removed.
        randomSounds = randomClips.Split(',');
    }
    /// <summary>
    /// Loads the next song from the library and resets the start counter.
    /// </summary>
    public void LoadSong(SongLibrary.SongID id)
    {
        // NextSound compares startCount with startSong. Resetting it here makes a new song wait
        // for the count to reach startSong again. This class itself never increments it.
        startCount = 0;
        levelSong = songLib.GetSong(id);
        if (levelSong != null)
        {
            songOK = true;
        }
        else
        {
            songOK = false;
        }
    }

    public AudioClip NextSound()
    {
        if (songOK)
        {
            if (playingSong)
            {
                return SongSound();
            }
            else
            {
                // The song is prepared here, but this call still returns a random clip, so the
                // first note comes on the next call.
                if (startCount == startSong)
                {
                    CreateNotes();
                    StartSong();
                }
                return RandomSound();
            }
        }
        else
        {
            Debug.Log("Defauil pong returned");
            return defaultPoing;
        }
        
        
    }

    public void StartSong()
    {
        playingSong = true;
        lastNote = 0;
    }
    public void StopSong()
    {
        playingSong = false;
    }

    private AudioClip SongSound()
    {
        AudioClip temp = FetchClip(notes[lastNote]);
        // With notes ["C1","D1"], calls return C1 then D1, and the second call sets playingSong
        // false. The next NextSound then takes the random branch and, if startCount still equals
        // startSong, starts the song over.
        if (lastNote < notes.Length-1)
        {
            lastNote++;
        }
        else
        {
            lastNote = 0;
            playingSong = false;
        }
        return temp;
    }

    private AudioClip RandomSound()
    {
        // Integer Random.Range excludes its upper bound, so the index always stays inside the
        // array.
        int randIndex = Random.Range(0, randomSounds.Length);
        return FetchClip(randomSounds[randIndex]);
    }

    private AudioClip FetchClip(string key)
    {
        
        if (octave.ContainsKey(key.ToUpper()))
        {
            return octave[key.ToUpper()];
        }
        else
        {
            Debug.Log("Something wrong with the notes? - Default pong returned!:"+key);
            return defaultPoing;
        }
    }

    private void CreateNotes()
    {
        notes = levelSong.Replace(" ", string.Empty).Split(',');
    }
} // End of class
