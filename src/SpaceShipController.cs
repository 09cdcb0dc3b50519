/*
 * Controls the merchant spaceship: landing and take-off play the same animation in opposite
 * directions, and a trigger collider opens the shop dialog when the character reaches the ship
 * while it is the selected object. TurnOnFire toggles the engine particles and the collider in
 * opposite states, so the ship can only be entered while its fires are off.
 */
using UnityEngine;

public class SpaceShipController : MonoBehaviour
{
	public ShopGUI            Shop_GUI;
	public ParticleSystem     fire1;
	public ParticleSystem     fire2;
	public ParticleSystem     fire3;
	public ParticleSystem     fire4;
	public GameObject         spaceship_model;

	private BoxCollider       box_collider;
	private Animation         anim;
	/// <summary>
	/// Starts true, so the first TurnOnFire call stops the fires and enables the collider.
	/// </summary>
	private bool			  b_fire = true;

	void Awake()
    {
		this.anim          = this.spaceship_model.GetComponent<Animation>();
		this.box_collider  = this.GetComponent<BoxCollider>();
		// The collider stays off until TurnOnFire turns the fires off.
		this.box_collider.enabled = false;
		this.spaceship_model.SetActive(false);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.name == "Character" && MainActivity.getInstance().actions_manager.selected_GO == this.gameObject)
        {
			this.Shop_GUI.ShowDialog();
		}
	}

	public void TurnOnFire()
	{
		this.b_fire = !this.b_fire;


		if (!this.b_fire)
		{
			this.fire1.Stop();
			this.fire2.Stop();
			this.fire3.Stop();
			this.fire4.Stop();

			// Turn on collider
			this.box_collider.enabled = true;
		}
        else
        {
			this.fire1.Play();
			this.fire2.Play();
			this.fire3.Play();
			this.fire4.Play();

			// Turn off collider
			this.box_collider.enabled = false;
		}
	}

	public void landSpaceShip()
	{
		this.spaceship_model.SetActive(true);
		// Speed -1 starting at normalized time 1 plays the clip backwards from its end as the
		// landing.
		this.anim["Spaceship_anim"].speed          = -1f;
		this.anim["Spaceship_anim"].normalizedTime = 1f;
		this.anim.Play("Spaceship_anim");
	}

	public void TakeOffSpaceShip()
	{
		// Disables the collider before leaving so the dialog cannot open during take-off.
		this.box_collider.enabled                  = false;
		MainActivity.getInstance().b_spaceship     = false;
		MainActivity.getInstance().spaceship_advice.SetActive(false);
		this.anim["Spaceship_anim"].speed          = 1f;
		this.anim["Spaceship_anim"].normalizedTime = 0f;
		this.anim.Play("Spaceship_anim");
	}
}
