/*
 * Keeps a persistent timer that adds one to AdTimer each second while GameController.isGamePlay is
 * true, so it counts seconds of play.
 */
using UnityEngine;

public class TimerManager : MonoBehaviour {
	public static TimerManager Instance;
	[HideInInspector]
	public float AdTimer;
	[HideInInspector]
	public float currentLevelPlayTime;
	float recordCurrentTime;
	bool currentTimeRecorded;

	void Start () {
		// Instance is set in Start, so code that reads it before this Start runs sees null.
		if (Instance == null) {
			Instance = this;
		} else {
			Destroy (this.gameObject);
		}
		DontDestroyOnLoad (this.gameObject);

		if (!IsInvoking ("IncreseTimer"))
			InvokeRepeating ("IncreseTimer", 1, 1);
			
	}

	public void IncreseTimer () {
		if(GameController.isGamePlay) {
			AdTimer++;
		}
	}
}
