// Stand-in for the ad service, reached through the game's AdManager: no ad network. An interstitial
// is logged and counted, not shown.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    static AdManager instance;
    public int interstitialsShown;

    public static AdManager SharedController() { return GameLoop.Service(ref instance); }

    public void ShowChartboost(bool flag)
    {
        interstitialsShown++;
        Debug.Log("Ads: interstitial shown");
    }
}
