/*
 * Stores a note-name string for every SongID and hands songs out in random order, never the same
 * one twice in a row. The constructor sizes the table to the enum's value count. For each song it
 * fills the shared tempSamples buffer and then calls AddSong, which moves the buffer into that
 * song's slot and queues its index. GetSong draws through nextSongID, which holds the song just
 * returned out of the draw pool until the following call. RandomSamples is a separate fixed note
 * list returned as is.
 */
using UnityEngine;
using System.Collections.Generic;
public class SongLibrary
{
    private string RandomSamples;
    private string tempSamples;
    private string[] songsTable;
    private int SongIdCount;
    /// <summary>
    /// 999 means no song has been drawn yet. Otherwise it holds the index of the last song
    /// returned, which is kept out of songsWaiting.
    /// </summary>
    private int lastSong1 = 999;
    /// <summary>
    /// Indices that the next draw can pick from. AddSong fills it once per song, and nextSongID
    /// keeps its size steady after the first draw.
    /// </summary>
    private List<int> songsWaiting = new List<int>();

    //Add in new Songs in this enum
    public enum SongID
    {
        twinkle, OdetoJoy, Nachtmusik, RowYourBoat, Bach, Piippola, Numerot, Kultakalat, AAHeikki, AleksilleTaikinaa, JaakkoKulta, PeerGunt, SwingLow, Kanoottilaulu, ILikeTheFlowers
    }


    // Constructor where all the given Sounds and songs are loaded.
    public SongLibrary()
    {
        // Because the table length follows the enum count, a new SongID value gets a slot
        // automatically. Casting a SongID to int as an index relies on the enum keeping its
        // default values of 0 to n-1.
        SongIdCount = System.Enum.GetValues(typeof(SongID)).Length;
        tempSamples = string.Empty;


        songsTable = new string[SongIdCount];


        RandomSamples = "D1, E1, G1, A1, Ais1, H1, D2, E2, G2, A2, Ais2, H2";
        tempSamples = "G1, G1, D2, D2, E2, E2, D2, C2, C2, H1, H1, A1, A1, G1, D2, D2, C2, C2, H1, H1, A1,D2, D2, C2, C2, H1, H1, A1,G1, G1, D2, D2, E2, E2, D2,C2, C2, H1, H1, A1, A1, G1";
        AddSong(SongID.twinkle);

        tempSamples = "Fis2, Fis2, G2, A2, A2, G2, Fis2, E2, D2, D2, E2, Fis2, Fis2, E2, E2, Fis2, Fis2, G2, A2, A2, G2, Fis2, E2, D2, D2, E2, Fis2, E2, D2, D2,E2, E2, Fis2, D2, E2, Fis2, G2, Fis2, D2, E2, Fis2, G2, Fis2, E2, D2, E2, A1, Fis2, Fis2, G2, A2, A2, G2, Fis2, E2, D2, D2, E2, Fis2, E2, D2, D2";
        AddSong(SongID.OdetoJoy);

        tempSamples = "G1, D1, G1, D1, G1, D1, G1, H1, D2, C2, A1, C2, A1, C2, A1, Fis1, A1, D1, G1, G1, H1, A1, G1, G1, Fis1, Fis1, A1, C2, Fis1, A1, G1, G1, H1, A1, G1, G1, Fis1, Fis1, A1, C2, Fis1, G1, G1, G1, Fis1, E1, Fis1, G1, G1, H1, A1, G1, A1, H1, H1, D2, C2, H1, C2, D2";
        AddSong(SongID.Nachtmusik);

        tempSamples = "A1, A1, A1, H1, Cis2, Cis2, H1, Cis2, D2, E2, A2, E2, Cis2, A1, E2, D2, Cis2, H1, A1";
        AddSong(SongID.RowYourBoat);

        tempSamples = "G1, C1, D1, E1, F1, G1, C1, C1, A1, F1, G1, A1, H1, C2, C1, C1, F1, G1, F1, E1, D1, E1, F1, E1, D1, C1, D1, E1, D1, C2, H0, C1";
        AddSong(SongID.Bach);

        tempSamples = "G1, G1, D1, D1, E1, E1, D1, D1, H1, H1, A1, A1, G1, G1, G1, D1, D1, E1, E1, D1, D1, H1, H1, A1, A1, G1, G1, G1, G1, D1, G1, G1, G1, D1, G1, D1, G1, D1, G1, G1, G1, D1, H1, H1, A1, A1, G1";
        AddSong(SongID.Piippola);


        tempSamples = "G1, E1, G1, G1, E1, G1, A1, G1, F1, E1, D1, E1, F1, G1, C1, C1, C1, C1, D1, E1, F1, G1, G1, D1, D1, F1, E1, D1, C1";
        AddSong(SongID.Numerot);

        tempSamples = "C1, E1, G1, G1, A1, A1, G1, G1, C1, E1, G1, G1, A1, A1, G1, G1, G1, G1, F1, E1, D1, G1, G1, G1, F1, E1, D1, C1";
        AddSong(SongID.Kultakalat);

        tempSamples = "G1, A1, G1, E1, G1, G1, A1, A1, G1, E1, F1, F1, E1, G1, G1, D1, E1, F1, E1, D1, C1, C1, C1";
        AddSong(SongID.AAHeikki);

        tempSamples = "A1, Fis1, D1, Fis1, Fis1, E1, E1, A1, Fis1, D1, Fis1, Fis1, E1, E1, E1, Fis1, G1, H1, H1, A1, Fis1, A1, A1, G1, E1, E1, D1, D1";
        AddSong(SongID.AleksilleTaikinaa);

        tempSamples = "F1, G1, A1, F1, F1, G1, A1, F1, A1, Ais1, C2, A1, Ais1, C2, C2, D2, C2, Ais1, A1, F1, C2, D2, C2, Ais1, A1, F1, F1, C1, F1, F1, C1, F1";
        AddSong(SongID.JaakkoKulta);

        tempSamples = "A1, H1, C2, D2, E2, C2, E2, Dis2, H1, Dis2, D2, Ais1, D2, A1, H1, C2, D2, E2, C2, E2, A2, G2, E2, C2, E2, G2, A1, H1, C2, D2, E2, C2, E2, Dis2, H1, Dis2, D2, Ais1, D2, A1, H1, C2, D2, E2, C2, E2, A2, E2, C2, E2, A2, A1";
        AddSong(SongID.PeerGunt);

        tempSamples = "A1, F1, A1, F1, F1, D1, C1, F1, F1, F1, F1, A1, C2, C2, C2, C2, D2, C2, A1, C2, F1, F1, D1, C1, F1, F1, F1, F1, A1, A1, G1, F1";
        AddSong(SongID.SwingLow);

        tempSamples = "A1, A1, G1, F1, D1, D1, F1, F1, G1, A1, D2, A1, A1, G1, F1, D1, D1, D1, D1, C1, D1";
        AddSong(SongID.Kanoottilaulu);

        tempSamples = "F1, F1, E1, D1, D1, G1, G1, F1, E1, D1, C1, A1, A1, G1, F1, F1, Ais1, Ais1, A1, G1, A1, Ais1, C2, C2, Ais1, A1, G1, F1, Ais1, A1, G1, F1, E1, F1, F1, F1, D1, D1, D1, G1, G1, G1, C1, C1, C1";
        AddSong(SongID.ILikeTheFlowers);
   

    }

    /// <summary>
    /// Relies on tempSamples having been set just before the call. It clears the buffer after
    /// storing it, so every song must set it anew. On a duplicate id it only logs, leaving both the
    /// table and the buffer unchanged.
    /// </summary>
    void AddSong(SongID id)
    {
        int songID = (int) id;
        if (slotFree(songID))
        {
            songsWaiting.Add(songID);
            songsTable[songID] = tempSamples;
            tempSamples = string.Empty;
        }
        else
        {
            Debug.LogError("Dublicate entry. Song " + id + " is already added to the SongLibrary");
        }
    }

    public string GetRandomSamples()
    {
        return RandomSamples;
    }

    // Returns the string of a randomly picked song, never the one picked last.
    public string GetSong(SongID id)
    {
        int songID = nextSongID();
        if (songsTable[songID] != null)
        {
            return songsTable[songID];
        }
        else
        {
            Debug.LogError("Song not found. Check that is has been set when creating SongLibrary");
            return null;
        }
    }

    bool slotFree(int i)
    {
        if (songsTable[i] == null)
        {
            return true;
        }
        return false;
    }

    int nextSongID()
    {
        // Random.Range with int arguments excludes the upper bound, so this picks a valid list
        // position.
        int randomSong = Random.Range(0, songsWaiting.Count);

        int songID = songsWaiting[randomSong];
        songsWaiting.RemoveAt(randomSong);
        // Example with 15 songs: the first call draws from 15 and re-adds nothing, leaving 14.
        // Each later call draws from 14 and returns the previous song to the pool, so the count
        // stays at 14.
        if (lastSong1 != 999)
        {
            songsWaiting.Add(lastSong1);
        }
        lastSong1 = songID;
        return songID;
    }

} // End of class
