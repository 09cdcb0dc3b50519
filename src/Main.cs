/*
 * Startup component that keeps the screen awake and initializes the SoundManagerActivity,
 * MainActivity, WishActivity, Visor3DActivity and TemplatesActivity singletons in that order. It
 * then reports the start screen to Analytics and initializes the Soomla store with AssetStore if
 * it is not already initialized. It hides the house tutorial hand unless the stored first_house
 * value is "0".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using System.Runtime.InteropServices;
using Soomla;
using Soomla.Store;
using Soomla.Store.Asset;

public class Main : MonoBehaviour {
	public GameObject house_hand_tuto;
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		SoundManagerActivity.getInstance().init();
		MainActivity.getInstance().init();
		WishActivity.getInstance ().init ();
		Visor3DActivity.getInstance().init();

		TemplatesActivity.getInstance().init();


		Analytics.GetInstance ().SendScreen ("Ini app");

		if(!SoomlaStore.Initialized){
			
			SoomlaStore.Initialize (new AssetStore());
			// The handler subscribes itself to the static store events in its constructor, so the
			// new instance does not need to be kept in a variable.
			new StoreEventHandler ();
		}
		if (AppPlayerPrefs.getValue ("first_house", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			house_hand_tuto.SetActive (false);
		}
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.W)) {
		}
	}
     
    private IEnumerator takeCaptures (int num)
    {
        yield return new WaitForSeconds (1);
		Application.CaptureScreenshot ("Screenshot" + num + "_" + Screen.width + "x" + Screen.height + ".png");
    }
}
