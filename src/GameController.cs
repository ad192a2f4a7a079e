/*
 * Gameplay-scene copy of the energy count, pulled from Controller on UpdateEnergy; the last
 * instance to wake is the shared one.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	private static GameController sharedInstance;
	public int energy;

	void Awake () {
		sharedInstance = this;
	}

	public static GameController SharedController(){
		return sharedInstance;
	}

	public void UpdateEnergy(){
		energy = Controller.SharedController().GetEnergyCount();
	}
}
