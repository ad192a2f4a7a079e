/*
 * Main-menu copies of values pulled on request: UpdateEnergy reads the energy count from
 * Controller, UpdateRank reads the three leaderboard ranks from KTGameCenter.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {

	public int energy;
	public int highScoreRank, killingsRank, totalScoreRank;

	public void UpdateEnergy(){
		energy = Controller.SharedController().GetEnergyCount();
	}

	public void UpdateRank(){
		highScoreRank = KTGameCenter.SharedCenter().highScoreRank;
		killingsRank = KTGameCenter.SharedCenter().killingsRank;
		totalScoreRank = KTGameCenter.SharedCenter().totalScoreRank;
	}
}
