using UnityEngine;
using System;
using System.Globalization;

public abstract class DataStorage
{
  #region PlayerPrefs
  /**
* Add integer value to DataStorage.
*
* @param key The key to find that value.
* @param value Integer value to add.
*/
  public static void AddInt(string key, int value)
  {
    if (!PlayerPrefs.HasKey(key)) {
      PlayerPrefs.SetInt(key, value);
    } else {
      PlayerPrefs.DeleteKey(key);
      PlayerPrefs.SetInt(key, value);
    }
  }
  
  /**
* Get integer value from DataStorage.
*
* @param key Key to get data.
* @return Integer value in the DataStorage. Returns -1 if no key found.
*/
  public static int GetInt(string key)
  {
    return PlayerPrefs.GetInt(key, -1);
  }

  /** 
* Add level data.
*
* @param episode Episode number
* @param level Level number
* @param value Completion time
*/
  public static void AddLevelValue(int episode, int level, int value)
  {
    string key = "e" + episode.ToString(CultureInfo.InvariantCulture) + "l" + level.ToString(CultureInfo.InvariantCulture);
    AddInt(key, value);
  }
  
  /**
* Get level best value.
*
* @param episode Episode number
* @param level Level number
* @return Completion time. Returns -1 if no data is found.
*/
  public static int GetLevelValue(int episode, int level)
  {
    string key = "e" + episode.ToString(CultureInfo.InvariantCulture) + "l" + level.ToString(CultureInfo.InvariantCulture);
    return GetInt(key);
  }
  
  /**
* Check if level is complete.
*
* @param episode Episode number
* @param level Level number
* @return true if level is cleared, false if not.
*/
  public static bool IsLevelComplete(int episode, int level)
  {
    return (GetLevelValue(episode, level) != -1);
  }

  /**
* Get level pb value.
*
* @param episode Episode number
* @param level Level number
* @return Personal best completion time. Returns -1 if no data is found.
*/
  public static int GetLevelBest(int episode, int level)
  {
    string key = "e" + episode.ToString(CultureInfo.InvariantCulture) + "l" + level.ToString(CultureInfo.InvariantCulture) + "pb";
    return GetInt(key);
  }
  
  /**
* Add pb value.
*
* @param episode Episode number.
* @param level Level number.
* @param value PB value.
*/  
  public static void AddLevelBest(int episode, int level, int value)
  {
    string key = "e" + episode.ToString(CultureInfo.InvariantCulture) + "l" + level.ToString(CultureInfo.InvariantCulture) + "pb";
    AddInt(key, value);
  }
  
  /**
* Add as skipped level.
*
* @param episode Episode number.
* @param level Level number.
*/ 
  public static void AddLevelSkip(int episode, int level)
  {
    string key = "e" + episode.ToString(CultureInfo.InvariantCulture) + "l" + level.ToString(CultureInfo.InvariantCulture);
    string keyString = "skipped";
    string skippedKeys = PlayerPrefs.GetString(keyString, string.Empty);
    
    if (skippedKeys == string.Empty) {
      PlayerPrefs.SetString(keyString, key);
    } else {
      key = skippedKeys + "," + key;
      PlayerPrefs.SetString(keyString,key);
    }
  }
  
  /**
* Check if level is skipped.
*
* @param episode Episode number.
* @param level Level number.
* @return true if level is skipped, false if not.
*/
  public static bool IsLevelSkipped(int episode, int level)
  {
    string key = "e" + episode.ToString(CultureInfo.InvariantCulture) + "l" + level.ToString(CultureInfo.InvariantCulture);
    string skippedKeys = PlayerPrefs.GetString("skipped", string.Empty);
    if (skippedKeys == string.Empty) {
      return false;
    }
    string[] broken = skippedKeys.Split(","[0]);
    foreach (string item in broken) {
      if (item == key) {
        return true;
      }
    }
    return false;
  }
  
  /**
* Counts skipped levels.
*
* @return Number of skipped levels.
*/
  public static int SkippedLevelCount()
  {
    string skippedKeys = PlayerPrefs.GetString("skipped", string.Empty);
    if (skippedKeys == string.Empty) {
      return 0;
    } else {
      int count = 0;
      string[] broken = skippedKeys.Split(","[0]);
      for (int i = 0 ; i < broken.Length ; i++) {
        count++;
      }
      return count;
    }
  }
  
  /**
* Removes a level from skipped level list.
*
* @param episode Episode number.
* @param level Level number. 
*/
  public static void RemoveSkippedLevel(int episode, int level)
  {
    string key = "e" + episode.ToString(CultureInfo.InvariantCulture) + "l" + level.ToString(CultureInfo.InvariantCulture);
    string keyString = "skipped";
    string skippedKeys = PlayerPrefs.GetString(keyString, string.Empty);
    
    if (skippedKeys == string.Empty) {
      return;
    } else {
      string[] broken = skippedKeys.Split(","[0]);
      string arranged = string.Empty;
      foreach (string item in broken) {
        if (item != key) {
          if (arranged != string.Empty) {
            arranged = arranged + "," + item;
          } else {
            arranged = item;
          }
        }
      }
      PlayerPrefs.SetString(keyString, arranged);
    }
  }
  
  /** 
* Remove all data storage.
*
*/
  public static void ResetDataStorage()
  {
    PlayerPrefs.DeleteAll();
  }

  #endregion
}
