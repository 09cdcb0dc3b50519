/*
 * Lights a torch flame for a limited time when fire touches it or BurnTorch is called, and puts it
 * out on a layer 4 collider. Enabling the torch always starts it unlit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TorchController : MonoBehaviour 
{
	public GameObject flame;
	private int TORCH_LIVE_TIME = 15;

	void OnEnable()
	{
		flame.SetActive(false);
	}

	void OnTriggerEnter(Collider col)
	{
		// Only an unlit torch starts a burn, so repeated fire contact doesn't stack timers.
		if(col.gameObject.layer == 11  && !flame.activeSelf)//fire
		{
			StartCoroutine(TorchLive());
		}
		if(col.gameObject.layer == 4)
		{
			// Cancels a running TorchLive, so its later switch-off and sound don't fire.
			StopAllCoroutines();
			flame.SetActive(false);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.torch_off,0.0f,false,0.2f);
		}
	}

	public void BurnTorch()
	{
		if(!flame.activeSelf)
		{
			StartCoroutine(TorchLive());
		}
	}

	IEnumerator TorchLive()
	{
		flame.SetActive(true);
		// Burn time scales with the saved torch level; Torch_level 2 gives 15 * 2 = 30 seconds.
		yield return new WaitForSeconds(TORCH_LIVE_TIME * int.Parse(AppPlayerPrefs.getValue("Torch_level",AppPlayerPrefs.PARAM_TYPE.INT)));
		flame.SetActive(false);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.torch_off,0.0f,false,0.2f);
	}
}
