using UnityEngine;

/// <summary>
/// A campfire burns when built; water puts it out and fire (a lit torch) lights it again.
/// </summary>
public class CampfireController : MonoBehaviour
{
	public bool b_is_fire = true;
	public GameObject fire;

	void Start()
	{
		// Layer 11 is fire: it lights torches, burns trees and hurts whoever walks into it.
		fire.layer = 11;
		setFire(true);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 4)
		{
			setFire(false);
		}
		else if (col.gameObject.layer == 11 && col.gameObject != fire)
		{
			setFire(true);
		}
	}

	private void setFire(bool b_fire)
	{
		b_is_fire = b_fire;
		fire.SetActive(b_fire);
	}
}
