// Stand-in for the analytics tracker: each hit is a log line.
using UnityEngine;

public class Analytics {
	static Analytics instance = new Analytics();

	public static Analytics GetInstance() {
		return instance;
	}

	public void SendScreen(string name) {
		Debug.Log("Analytics: screen " + name);
	}

	public void SendEvent(string category, string action) {
		Debug.Log("Analytics: event " + category + " / " + action);
	}
}
