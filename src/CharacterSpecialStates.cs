using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's timed states: poisoned (hurt every few seconds), invisible (enemies ignore him) and
/// giant (bigger, hits harder, is hurt less).
/// </summary>
public class CharacterSpecialStates : MonoBehaviour
{
	public enum SPECIAL_STATE {POISONED, INVISIBLE, GIANT}

	public GameObject poisoned_effect;

	// Seconds each state lasts, by SPECIAL_STATE.
	private float[] STATE_TIME = { 15f, 30f, 30f };
	private const float POISON_DAMAGE_TIME = 3f;
	private const int POISON_DAMAGE = 5;
	private const float GIANT_SCALE = 2f;

	// The active states and the time each one ends.
	private Dictionary<SPECIAL_STATE, float> states_end = new Dictionary<SPECIAL_STATE, float>();
	private float next_poison_damage;

	void Awake()
	{
		poisoned_effect.SetActive(false);
	}

	public bool FindState(SPECIAL_STATE state)
	{
		return states_end.ContainsKey(state);
	}

	/// <summary>
	/// Starts a state, or makes an active one last its full time again.
	/// </summary>
	public void setSpecialState(SPECIAL_STATE state)
	{
		if (!FindState(state))
		{
			if (state == SPECIAL_STATE.POISONED)
			{
				next_poison_damage = Time.time + POISON_DAMAGE_TIME;
				poisoned_effect.SetActive(true);
			}
			else if (state == SPECIAL_STATE.GIANT)
			{
				transform.localScale = transform.localScale * GIANT_SCALE;
			}
		}
		states_end[state] = Time.time + STATE_TIME[(int)state];
	}

	/// <summary>
	/// A potion button: drinks one potion held. Health heals and ends the poison, Gulliver makes
	/// the hero a giant, Invisibility hides him from enemies.
	/// </summary>
	public void usePotion(string key)
	{
		if (MainActivity.getInstance().getNumObject(key) == 0)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_potion", "Arco_dialog"), 1, 0);
			return;
		}
		if (key == "Health_potion")
		{
			removePoisonedState();
			GetComponent<Character>().cureCharacter(GetComponent<Character>().MAX_PV);
		}
		else if (key == "Gulliver_potion")
			setSpecialState(SPECIAL_STATE.GIANT);
		else if (key == "Invisibility_potion")
			setSpecialState(SPECIAL_STATE.INVISIBLE);
		else
			return;
		MainActivity.getInstance().removeNumObject(key, 1);
	}

	public void removePoisonedState()
	{
		removeState(SPECIAL_STATE.POISONED);
	}

	private void removeState(SPECIAL_STATE state)
	{
		states_end.Remove(state);
		if (state == SPECIAL_STATE.POISONED)
		{
			poisoned_effect.SetActive(false);
		}
		else if (state == SPECIAL_STATE.GIANT)
		{
			transform.localScale = transform.localScale / GIANT_SCALE;
		}
	}

	void Update()
	{
		if (FindState(SPECIAL_STATE.POISONED) && Time.time >= next_poison_damage)
		{
			next_poison_damage += POISON_DAMAGE_TIME;
			GetComponent<Character>().damageCharacter(POISON_DAMAGE);
		}
		foreach (SPECIAL_STATE state in new List<SPECIAL_STATE>(states_end.Keys))
		{
			if (Time.time >= states_end[state])
			{
				removeState(state);
			}
		}
	}
}
