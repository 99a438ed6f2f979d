/*
 * Record for one unlockable item: its store ID, unlocked flag, index, name and unlock type, all
 * set together by the constructor.
 */
using UnityEngine;

public class UnlockData
{
    public string storeID;
    public bool unlocked;
    public int index;
    public string name;
    public UNLOCK_TYPE unlockType;
    public UnlockData(string _storeID,bool _unlocked, int _index,string _name, UNLOCK_TYPE _unlockType )
    {
        storeID = _storeID;
        unlocked = _unlocked;
        index = _index;
        name = _name;
        unlockType = _unlockType;
    }
}
