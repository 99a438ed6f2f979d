/*
 * Routes social-platform calls through static delegates, so callers need no instance. Each
 * delegate starts as a no-op that returns 0 where a result is needed. Awake swaps in the Android
 * versions built on Unity's Social API. Start then waits one second, runs Setup, waits another
 * second and runs Login. Login records its authentication result in playerLoggedIn, which the
 * read-only PlayerLoggedIn property exposes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jallara.Utilities;
using UnityEngine.SocialPlatforms;

public class SocialManager : SingletonBehaviour<SocialManager> {

    public static System.Action Setup = EditorCallBack;
    public static System.Action Login = EditorCallBack;

    public static System.Action<int> NewTopScore = EditorCallBack;
    public static System.Action<string> UnlockAchvment = EditorCallBack;
    public static System.Action<string, int> IncrementAchievement = EditorCallBack;
    public static System.Action ShowAchievments = EditorCallBack;
    public static System.Action<string> ShowLeaderBoard = EditorCallBack;
    /// <summary>
    /// Takes a leaderboard name and returns an int entry.
    /// </summary>
    public static ActionInt<string> GetLearderBoardEntry = EditorCallBackReturnInt;
    
    static bool playerLoggedIn = false;
    public static bool PlayerLoggedIn {
        get { return playerLoggedIn; }
    }

    /// <summary>
    /// These no-op overloads fill every delegate signature through method-group conversion, so a
    /// call made before SetUpPlatform does nothing and throws no null error.
    /// </summary>
    static void EditorCallBack() { }
    static void EditorCallBack<T1>(T1 t1) { }
    static void EditorCallBack<T1, T2>(T1 t1, T2 t2) { }
    static void EditorCallBack<T1, T2, T3>(T1 t1, T2 t2, T3 t3) { }
    static int EditorCallBackReturnInt<T1>(T1 t1) { return 0; }

    public void SetUpPlatform()
    {
        Debug.Log("SocialManager: SetUpPlatform Android");
        Setup = AndroidSetup;
        Login = AndroidLogin;
        NewTopScore = AndroidNewTopScore;
        UnlockAchvment = AndroidUnlockAchvment;
        IncrementAchievement = AndroidIncrementAchievement;
        ShowAchievments = AndroidShowAchievments;
        ShowLeaderBoard = AndroidShowLeaderBoard;
        GetLearderBoardEntry = AndroidGetLearderBoardEntry;
    }

    private void Awake()
    {
        SetUpPlatform();
    }

    // Use this for initialization
    IEnumerator Start () {
        // The one-second waits order the calls: Setup runs at least a second after start, and
        // Login runs a second after Setup.
        yield return new WaitForSeconds(1f);
        Setup();

        yield return new WaitForSeconds(1f);
        Login();
    }
    
    static void AndroidSetup()  
    {
    }

    static void AndroidLogin()
    {
        // Skips authentication once a login has succeeded.
        if (playerLoggedIn)
            return;

        // Authentication reports its result later through this callback, and a failure leaves
        // playerLoggedIn false so a later Login tries again.
        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Android Social.localUser.Authenticate: "+ success);
            playerLoggedIn = success;
        });
    }

    static void AndroidNewTopScore(int _score)
    {
        // The score report's result is only logged and never retried.
        Social.ReportScore(_score, "YOUR_LEADERBOARD_ID", (bool success) => 
        {
            Debug.Log("Android top scores leaderboard: "+_score+" : "+success);
        });
    }
    
    static void AndroidUnlockAchvment(string _name) 
    {
        // In Social.ReportProgress, progress is a percentage, so 100 marks the achievement as
        // fully complete.
        Social.ReportProgress(_name, 100.0f, (bool success) => 
        {
            Debug.Log("Android UnlockAchvment: " + success);
        });
    }

    static void AndroidIncrementAchievement(string _name, int _value)
    {
    }
    
    static void AndroidShowAchievments() 
    {
        Social.ShowAchievementsUI();
        Debug.Log("Android ShowAchievementsUI");
    }

    static void AndroidShowLeaderBoard(string _name) 
    {
        Debug.Log("Android ShowLeaderboardUI");
    }

    static int AndroidGetLearderBoardEntry(string _name)
    {
        return 0;
        
    }

}
