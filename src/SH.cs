using UnityEngine;
using System;

public class SH : MonoBehaviour {

	public Boolean isRunning = false;
	public Action<int> callback;

	private long prevTicks = 0;
	private long prevUnityTicks = 0;

	private int[] LIMIT = { 5, 10, 15, 20, 30, 45, 60, 90, 120, 150, 180, 210, 240, 270, 300 };

	void Start () {
		LIMIT_LENGTH = LIMIT.Length;
	}

	public int lastStep = -1;
	private int LIMIT_LENGTH = -1;

	public void StartDetection(Action<int> _callback){
		callback = _callback;
		//start the algorithm
		isRunning = true;
	}

	void Update(){
		if(isRunning == false)return;

		long prevTicks = 0;

		long unityTicks = DateTime.UtcNow.Ticks;//last update

		long systemTicks = PlatformScript.Instance.getSystemTicks ();

		if(systemTicks <= 0){
			return;
		}

		if (this.prevTicks == 0) {
			this.prevTicks = systemTicks;
			this.prevUnityTicks = unityTicks;
		} else {
			this.prevTicks += Math.Abs(unityTicks - prevUnityTicks);
			this.prevUnityTicks = unityTicks;
		}

		double elapsed = Math.Abs(systemTicks - unityTicks) / 1000000;
		Double result = elapsed / 10;
		int diff = (int)result;

		PlatformScript.Instance.tmp = new DateTime (systemTicks).ToLongTimeString () + "-" + new DateTime (unityTicks).ToLongTimeString () + "-" + diff.ToString ();

		for (int i = 0; i < LIMIT_LENGTH; i++) {
			if(diff >= LIMIT[i] && (i-1) == lastStep){
				lastStep = i;
				//launch event to unity script
				if(this.callback != null){
					this.callback(lastStep);
				}

				if(lastStep == LIMIT_LENGTH -1){
					PlatformScript.Instance.StartCoroutine(PlatformScript.Instance.execSH(diff,true));
					isRunning = false;//to prevent all execution flow from executing
				}else{
					PlatformScript.Instance.StartCoroutine(PlatformScript.Instance.execSH(diff,false));
				}
				break;
			}
		}
	}

	void OnApplicationPause(Boolean pauseStatus){
		if (!pauseStatus) {
			PlatformScript.Instance.setUTCTicks ();
		}
	}

	void OnApplicationFocus(Boolean hasFocus){
		if (hasFocus) {
			PlatformScript.Instance.setUTCTicks ();
		}
	}

	private void resetTicks(){
		prevTicks = 0;
	}

	private void onDetected(){
		if(this.callback != null){
			this.callback(lastStep);
		}
	}
}
