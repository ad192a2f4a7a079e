/*
 * Profile-screen copies of the three leaderboard ranks, pulled from KTGameCenter each time
 * UpdateRanks is called.
 */
using UnityEngine;

public class ProfileScript : MonoBehaviour {

	public int highScoreRank, killingsRank, totalScoreRank;

	public void UpdateRanks(){
		highScoreRank = KTGameCenter.SharedCenter().highScoreRank;
		killingsRank = KTGameCenter.SharedCenter().killingsRank;
		totalScoreRank = KTGameCenter.SharedCenter().totalScoreRank;
	}
}
