// Stand-in for Game Center (iOS sign-in, leaderboard ranks and achievements), reached through the
// game's KTGameCenter: one local player, nothing leaves the machine. It keeps the ranks it is given
// and each achievement's percent.
using System.Collections.Generic;
using UnityEngine;

public class KTGameCenter : MonoBehaviour
{
    static KTGameCenter instance;
    public int totalScoreRank, killingsRank, highScoreRank;
    public bool authenticated;
    public readonly Dictionary<string, float> achievements = new Dictionary<string, float>();

    public static KTGameCenter SharedCenter() { return GameLoop.Service(ref instance); }

    public void Authenticate()
    {
        authenticated = true;
        Debug.Log("Game Center: local player signed in");
    }

    public void SubmitAchievement(float percent, string id, bool showBanner)
    {
        achievements[id] = percent;
        Debug.Log("Game Center: achievement " + id + " at " + percent + "%");
    }
}
