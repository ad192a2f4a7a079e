/*
 * Window component whose Init records which kind of window it shows.
 */
using UnityEngine;

public class Window : MonoBehaviour {

	public enum WindowType {
		kVideoAd
	}

	public WindowType type;

	public void Init(WindowType type){
		this.type = type;
	}
}
