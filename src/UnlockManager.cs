/*
 * Keeps a static registry of unlockable items keyed by string, while the unlocked flags themselves
 * live in PlayerPrefs as 0 or 1 under the same key. Unlock writes that flag and, for registered
 * keys, tells the ball or palette menu, and it selects the item when unlocking. GetRandomUnlock
 * picks a store ID at random from the entries whose in-memory unlocked field is false.
 * ReestPregress locks every registered key, marks the four classic items as unlocked, and then
 * refreshes and resets both menus.
 */
using System.Collections.Generic;
using UnityEngine;
using Jallara.Utilities;

public class UnlockManager : SingletonBehaviour<UnlockManager> {

    static Dictionary<string, UnlockData> unlockDictionary = new Dictionary<string, UnlockData>();

    public static Dictionary<string, UnlockData> UnlockDictionary
    {
        get { return unlockDictionary; }
    }

    public static void AddUnlock(string _key, UnlockData _u)
    {
        // Dictionary.Add throws on a duplicate key, so each key can be registered only once.
        unlockDictionary.Add(_key, _u);
    }

    public static UnlockData GetUnlockData(string _key)
    {
        if(unlockDictionary.ContainsKey(_key))
        {
            return unlockDictionary[_key];
        }
        return null;
    }
    
    public static void UpdateUnlockData(string _key, UnlockData _u)
    {
        if(unlockDictionary.ContainsKey(_key))
        {
            // An unknown key is ignored here rather than added.
            unlockDictionary[_key] = _u;
        }
    }

    public static bool GetUnlockState(string _key)
    {
        bool unlock = false;

        // The first query for a key stores 0, so the key afterwards exists as locked.
        if (PlayerPrefs.HasKey(_key))
        {
            unlock = System.Convert.ToBoolean(PlayerPrefs.GetInt(_key));
        }
        else
        {
            PlayerPrefs.SetInt(_key, 0);
            unlock = false;
        }

        return unlock;
    }

    public static bool HasKey(string _key)
    {
        return unlockDictionary.ContainsKey(_key);
    }

    public static void Unlock(string _key, bool _setUnlock = true, bool _defaultUnlock = false)
    {
        // The early exit applies only to an already-unlocked item being unlocked again; a relock
        // always goes ahead. For example, a stored 1 with _setUnlock true returns, while a stored
        // 1 with false writes 0.
        if (System.Convert.ToBoolean(PlayerPrefs.GetInt(_key, 0)) && _setUnlock)
            return;

        PlayerPrefs.SetInt(_key, System.Convert.ToInt32(_setUnlock));
        // With _defaultUnlock set, only PlayerPrefs changes, and the menus are neither told nor
        // made to select the item.
        if (HasKey(_key) && !_defaultUnlock)
        {
            UnlockData ud = unlockDictionary[_key];
            switch (ud.unlockType)
            {
                case UNLOCK_TYPE.ball:
                    BallSelectMenu.SetUnlock(_key, _setUnlock);
                    if (_setUnlock)
                        BallSelectMenu.Instance.SetActiveBallByID(_key);
                    break;
                case UNLOCK_TYPE.color:
                    PaletteSelectMenu.SetUnlock(_key, _setUnlock);
                    if (_setUnlock)
                        ColorPaletteManager.Instance.SetActiveColorByID(_key);
                    break;
                default:
                    BallSelectMenu.SetUnlock(_key, _setUnlock);
                    PaletteSelectMenu.SetUnlock(_key, _setUnlock);
                    break;
            }
        }

    }

    public static string GetRandomUnlock()
    {
        List<UnlockData> unlockless = new List<UnlockData>();
        foreach (KeyValuePair<string, UnlockData> kvp in unlockDictionary)
        {
            // This reads the record's unlocked field, not the PlayerPrefs flag that Unlock writes.
            if (!kvp.Value.unlocked)
            {
                unlockless.Add(kvp.Value);
            }
        }


        if(unlockless.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, unlockless.Count);
            return unlockless[index].storeID;
        }
        // Returns an empty string when no locked items remain.
        return string.Empty;
    }

    public static void ReestPregress()
    {
        // The keys are copied first, so the loop does not enumerate the dictionary while Unlock
        // runs code in other classes.
        List<string> keys = new List<string>();

        foreach(KeyValuePair<string, UnlockData> kvp in unlockDictionary)
        {
            keys.Add(kvp.Key);
        }

        foreach(string key in keys)
        {
            if (key == null)
                return;

            Unlock(key, false);
        }

        // These four are stored as unlocked without selecting them, and the menu refresh and reset
        // calls below then bring the menus up to date.
        Unlock("classic.day", true,true);
        Unlock("classic.dusk", true,true);
        Unlock("classic.night", true,true);
        Unlock("classic.ball", true,true);

        BallSelectMenu.RefreshUnlocks();
        BallSelectMenu.ResetBall();

        PaletteSelectMenu.RefreshUnlocks();
        PaletteSelectMenu.ResetPalette();
    }
}
