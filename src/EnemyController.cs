/*
 * Runs one enemy that lives on the surface of a spherical planet. setRandomPosition places it and
 * starts a short overlap check. Once the check passes, changeStateTo leaves SPAWN and starts the
 * EnemyStateMachine coroutine, which loops through waiting, patrolling and attacking. Update
 * switches the enemy to attack when the visible player comes close, and triggers, ice and frog
 * effects push it into other states from outside that loop. Damage goes through damageEnemy to
 * Die, and Die either removes the enemy at once or hands off to Destruct for the explosion, drop
 * and experience reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EnemyController : MonoBehaviour
{
	public enum ENEMY_TYPE{LYME, BAT, CARNIVOROUS_PLANT, POISON_FLOWER, JAGGY_MUSHROOM, BUG, GIANT_BEE, VENOM_SPIDER, FIRE_DEMON, LOOTER_TROLL};
	public enum ENEMY_STATE{SPAWN, WAITING, PATROL, ATACK, FROZEN, DEATH};

	public ENEMY_TYPE enemy_type;
	public int PV = 100;
	public int current_PV = 100;
	public int Level = 1;
	public int POISON_ATTACK_PROB;

	public bool grow_with_level = true;
	public GameObject enemy_model;
	public GameObject enemy_mesh;
	public GameObject Hit_effect;
	public GameObject dest_point;
	public float speed = 1f;
	public float WAITING_TIME = 10f;
	public float ATTACK_WAITING_TIME = 1f;
	public float MIN_ATTACK_MODE_DISTANCE = 3f;
	public float MAX_ATTACK_DISTANCE = 1f;
	private GameObject character;
	private GameObject enemy_status;

	private GameObject CombatGUI;

	public GameObject drop_element;
	/// <summary>
	/// Maps each enemy type to the pickup key its drop carries; Destruct reads it, so every type
	/// that can drop needs an entry here.
	/// </summary>
	public Dictionary<ENEMY_TYPE, string> drop_elements = new Dictionary<ENEMY_TYPE, string>();
	public int CHANGE_WAIT_TO_PATROL_PROBABILITY = 3;
	public int DROP_ELEMENT_PROBABILITY = 3;
	public int DROP_ELEMENT_QUANTITY = 1;
	public int DEFEAT_ENEMY_EXP = 25;
	public int FIRE_DAMAGE = 15;

	public Animation anim;

	public int NUM_ATACKS = 2;
	public int[] ATTACKS_DAMAGE = new int[] {10, 20};

	public ENEMY_STATE enemy_state = ENEMY_STATE.SPAWN;

	public bool b_can_move = true;

	public Material angry_mat;
	public Material normal_mat;
	public Material[] mat_levels;

	private bool enable_movement = true;
	private bool correct_position = true;
	private float planet_scale;

	void Awake(){
		drop_elements.Add(ENEMY_TYPE.LYME, "Limucus");
		drop_elements.Add(ENEMY_TYPE.BAT, "Bat_wings");
		drop_elements.Add(ENEMY_TYPE.CARNIVOROUS_PLANT, "Berry");
		drop_elements.Add(ENEMY_TYPE.POISON_FLOWER, "Poisonous_liquid");
		drop_elements.Add(ENEMY_TYPE.JAGGY_MUSHROOM, "Toadstool");
		drop_elements.Add(ENEMY_TYPE.BUG, "Larva");
		drop_elements.Add(ENEMY_TYPE.GIANT_BEE, "Insect_wings");
		drop_elements.Add(ENEMY_TYPE.VENOM_SPIDER, "Poisonous_liquid");
		drop_elements.Add(ENEMY_TYPE.FIRE_DEMON, "Crystal");
		drop_elements.Add(ENEMY_TYPE.LOOTER_TROLL, "Coin"); //MONEDAS


		enemy_mesh.SetActive(false);
		character = MainActivity.getInstance().actions_manager.character_movement.gameObject;
		CombatGUI = GameObject.Find("/Canvas/CombatGUI");
	}

	/// <summary>
	/// Scales the current field values in place, so calling it more than once compounds them.
	/// Example: Level 3 gives PV 100→300, incr 0.5, speed 1→1.5, damage {10,20}→{30,60}, material
	/// mat_levels[2] and scale ×1.5. Level must be between 1 and mat_levels.Length.
	/// </summary>
	public void setLevel(int _level){
		Level = _level;
		PV *= Level;
		current_PV = PV;
		float incr = (Level-1) / 4f;
		speed = speed + (speed * incr);
		for(int i=0; i<ATTACKS_DAMAGE.Length; i++){
			ATTACKS_DAMAGE[i] *= Level;
		}		
		normal_mat = mat_levels[Level-1];

		//Grow with level
		if(grow_with_level){
			transform.localScale *= 1f + incr;
		}
	}

	public void setRandomPosition(){
		planet_scale = Params.PLANET_SCALE;
		// Each component is an integer in −100..99 divided by 100, and normalizing it gives a
		// random direction from the planet centre.
		Vector3 random_point = (new Vector3(UnityEngine.Random.Range(-100, 100)/100f, 
			UnityEngine.Random.Range(-100, 100)/100f, 
			UnityEngine.Random.Range(-100, 100)/100f)).normalized;

		transform.position = random_point * Params.PLANET_RADIUS * planet_scale;
		transform.up = random_point;

		// Stopping all coroutines drops any pending check before a new one starts, so only the
		// newest placement is judged.
		StopAllCoroutines();
		StartCoroutine(spawnPositionCheck());

		GetComponent<BoxCollider>().enabled = true;
	}

	private void newDestPoint(){
		// Yaws the model by 0–89 whole degrees, then steps 1–3 units along its new forward and
		// projects that point back onto the surface.
		enemy_model.transform.localRotation *= Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 90), 0));
		Vector3 dest_dir = transform.position + enemy_model.transform.forward.normalized * UnityEngine.Random.Range(1,4);
		dest_dir = dest_dir.normalized;

		dest_point.transform.position = dest_dir * Params.PLANET_RADIUS * planet_scale;
		// Detached to the enemy's parent so the target stays put while the enemy moves; the state
		// machine parents it back at the start of each iteration.
		dest_point.transform.SetParent (transform.parent);
	}

	/// <summary>
	/// Any trigger entered during the 0.2 s wait can clear correct_position; if nothing does, the
	/// enemy becomes active in WAITING.
	/// </summary>
	private IEnumerator spawnPositionCheck(){
		correct_position = true;
		yield return new WaitForSeconds(0.2f);
		if(correct_position){
			changeStateTo(ENEMY_STATE.WAITING);
		}
		else{
			setRandomPosition();
		}
	}

	void OnTriggerEnter(Collider col){
		// setRandomPosition restarts the check, and the flag cleared after it makes that restarted
		// check relocate once more.
		if(enemy_state == ENEMY_STATE.SPAWN && col.gameObject.layer != 10){
			Debug.Log("Spawn collision");
			setRandomPosition();
			correct_position = false;
		}
		if(enemy_state == ENEMY_STATE.PATROL && col.gameObject.layer != 10){
			// While patrolling, any hit with an object outside layer 10 moves the target onto the
			// enemy, which ends the current walk.
			dest_point.transform.position = transform.position;
		}
		if(col.gameObject.layer == 11 && enemy_type != ENEMY_TYPE.FIRE_DEMON) //Fire collision
		{
			damageEnemy(FIRE_DAMAGE);
			if(enemy_type == ENEMY_TYPE.POISON_FLOWER){
				WishActivity.getInstance().updateCondition(3, 7, 1);
			}
			else if(enemy_type == ENEMY_TYPE.CARNIVOROUS_PLANT){
				WishActivity.getInstance().updateCondition(3, 12, 1);
			}
		}
		if(enemy_type == ENEMY_TYPE.FIRE_DEMON && col.gameObject.layer == 4) //Ice collision
		{
			// Integer division means, for example, that PV 100 deals 33 per ice hit, so a
			// full-health demon needs four hits.
			damageEnemy(PV/3);
			WishActivity.getInstance().updateCondition(3, 18, 1);
		}
	}

	private void changeStateTo(ENEMY_STATE new_state){
		// Only the first change away from SPAWN shows the mesh and starts the state loop, so the
		// loop runs once per spawn.
		if(enemy_state == ENEMY_STATE.SPAWN){
			enemy_mesh.SetActive(true);
			StartCoroutine(EnemyStateMachine());
		}
		enemy_state = new_state;
	}

	IEnumerator EnemyStateMachine(){
		while(true){
			// Each pass removes the status panel, so it stays only for the attack episode that
			// created it.
			if(enemy_status != null) Destroy(enemy_status);
			yield return new WaitForEndOfFrame();

			dest_point.transform.SetParent (transform);

			enemy_mesh.GetComponent<Renderer>().material = normal_mat;

			// Idles for WAITING_TIME unless the state changes. Range(0, 3) returns 0, 1 or 2, so
			// with the default value the enemy has a one-in-three chance of starting a patrol.
			if(enemy_state == ENEMY_STATE.WAITING){
				anim.CrossFade("Enemy@Idle");
				float ini_time = Time.time;
				while(Time.time - ini_time < WAITING_TIME && enemy_state == ENEMY_STATE.WAITING){
					yield return new WaitForEndOfFrame();
				}
				if(b_can_move && enemy_state != ENEMY_STATE.ATACK && UnityEngine.Random.Range(0, CHANGE_WAIT_TO_PATROL_PROBABILITY) == CHANGE_WAIT_TO_PATROL_PROBABILITY-2)
					changeStateTo(ENEMY_STATE.PATROL);
			}
			else if(enemy_state == ENEMY_STATE.PATROL){
				anim.CrossFade("Enemy@Move");

				newDestPoint();

				// Update clears enable_movement when it starts an attack; this breaks the walk,
				// and the check below then skips the return to WAITING.
				while(enable_movement && Vector3.Distance(transform.position, dest_point.transform.position) > 0.5f && enemy_state != ENEMY_STATE.FROZEN){
					yield return new WaitForEndOfFrame();
					//Movement
					// Moves in a straight line and then snaps back to the sphere radius, with up
					// set to the surface normal, so the enemy stays upright on the ground.
					transform.position = Vector3.MoveTowards(transform.position, dest_point.transform.position, speed * Time.deltaTime);
					Vector3 normalized_vector = transform.position.normalized;
					transform.position = normalized_vector * Params.PLANET_RADIUS * planet_scale;
					transform.up = normalized_vector;

					enemy_model.transform.LookAt(dest_point.transform.position);
					enemy_model.transform.localEulerAngles = new Vector3(0, enemy_model.transform.localEulerAngles.y, 0);
				}

				// Any ending other than an attack sends the enemy back to waiting, including a
				// freeze.
				if(enemy_state != ENEMY_STATE.ATACK){
					changeStateTo(ENEMY_STATE.WAITING);
					anim.CrossFade("Enemy@Idle");
				}
			}
			else if(enemy_state == ENEMY_STATE.ATACK){
				if(enemy_status == null) showEnemyStatus();

				// Stays in attack mode while the player is near and alive and the enemy is not
				// frozen. An invisible player ends the episode at once.
				while(Vector3.Distance(transform.position, character.transform.position) < MIN_ATTACK_MODE_DISTANCE && 
				      character.GetComponent<Character>().current_PV > 0 && enemy_state != ENEMY_STATE.FROZEN){

					if(!character.GetComponent<Character>().isInvisible()){
						enemy_model.transform.LookAt(character.transform.position);
						enemy_model.transform.localEulerAngles = new Vector3(0, enemy_model.transform.localEulerAngles.y, 0);

						yield return new WaitForEndOfFrame();

						if(Vector3.Distance(transform.position, character.transform.position) < MAX_ATTACK_DISTANCE){
							// Picks an attack from 1 to NUM_ATACKS, so NUM_ATACKS must not exceed
							// ATTACKS_DAMAGE.Length.
							int id_attack = UnityEngine.Random.Range(0, NUM_ATACKS) + 1;
							anim.CrossFade("Enemy@Attack" + id_attack);

							// Damage lands a quarter of the way through the clip; the remaining
							// three quarters and then the cooldown follow before the next check.
							yield return new WaitForSeconds(anim["Enemy@Attack" + id_attack].length * 0.25f);

							character.GetComponent<Character>().damageCharacter(ATTACKS_DAMAGE[id_attack-1], false);
							SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.impact, 0f, false, 0.2f);
							//POISON_ATTACK_PROB
							if(POISON_ATTACK_PROB != 0 && UnityEngine.Random.Range(0, (10-(POISON_ATTACK_PROB+Level)) ) == 0){
								character.GetComponent<Character>().character_special_states.setSpecialState(CharacterSpecialStates.SPECIAL_STATE.POISONED);
							}

							yield return new WaitForSeconds(anim["Enemy@Attack" + id_attack].length * 0.75f);

							anim.CrossFade("Enemy@Idle");

							yield return new WaitForSeconds(ATTACK_WAITING_TIME);
						}
						else{
							enemy_mesh.GetComponent<Renderer>().material = normal_mat;
							anim.CrossFade("Enemy@Move");
							
							// Out of reach, the enemy chases by one straight step per frame toward
							// the player and snaps back to the surface.
							dest_point.transform.position = character.transform.position;
							
							//Movement
							transform.position = Vector3.MoveTowards(transform.position, dest_point.transform.position, speed * Time.deltaTime);
							Vector3 normalized_vector = transform.position.normalized;
							transform.position = normalized_vector * Params.PLANET_RADIUS * planet_scale;
							transform.up = normalized_vector;
						}
					}
					else{
						break;
					}
				}
				// Restores patrol movement that Update turned off when it started the attack.
				enable_movement = true;

				//back to waiting
				changeStateTo(ENEMY_STATE.WAITING);
			}
		}
	}

	private void showEnemyStatus(){
		enemy_status = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("EnemyStatus"));
		enemy_status.transform.SetParent(CombatGUI.transform);
		enemy_status.GetComponent<EnemyStatusController>().enemy_controller = this;
		// The life bar is 50 units wide at full health; for example, 150 of 300 PV gives a width
		// of 25.
		enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2( ((float)current_PV/PV)*50f, 5);
	}

	/// <summary>
	/// Does nothing once health is zero, so hits during the death delay are ignored. The clamp
	/// keeps health within 0..PV, so negative damage heals up to full.
	/// </summary>
	public void damageEnemy(int damage){
		if(current_PV > 0){
			// Turning the effect off and on again restarts it even if it is still playing from the
			// previous hit.
			Hit_effect.SetActive(false);
			Hit_effect.SetActive(true);

			current_PV = Mathf.Clamp(current_PV - damage, 0, PV);
			anim.CrossFade("Enemy@Damage");
			anim.CrossFadeQueued("Enemy@Idle");

			if(enemy_status != null){
				enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2( ((float)current_PV/PV)*50f, 5);
				enemy_status.GetComponent<EnemyStatusController>().Damage(damage);
			}
			else{
				showEnemyStatus();
			}

			if(current_PV == 0){
				Die(false);
			}
		}
	}

	/// <summary>
	/// With direct set, the manager is told and the object is removed at once, with no explosion,
	/// drop or experience. Otherwise Destruct handles these after a delay.
	/// </summary>
	public void Die(bool direct = false){
		if(enemy_status != null) Destroy(enemy_status);

		// Stops the state loop and any freeze or spawn check so nothing else changes the state
		// after death.
		StopAllCoroutines();
		changeStateTo(ENEMY_STATE.DEATH);

		anim.Stop();
		anim.CrossFade("Enemy@Die");

		Analytics.GetInstance().SendEvent("Enemy", "defeat " + enemy_type + " " + Level);

		if(direct){
			transform.parent.GetComponent<EnemiesManager>().EnemyDestroyed(this);
			Destroy(this.gameObject);
		}
		else
			StartCoroutine(Destruct());
	}

	private IEnumerator Destruct(){
		// The collider is turned off so the dying enemy can no longer trigger or be hit during the
		// two-second delay.
		GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(2);
		transform.parent.GetComponent<EnemiesManager>().EnemyDestroyed(this);

		GameObject new_explosion = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Little_explosion"));
		// Parented to the enemy to take its position, then moved to the grandparent so it outlives
		// the Destroy below.
		new_explosion.transform.SetParent (this.transform);
		new_explosion.transform.localPosition = new Vector3(0,0,0);
		new_explosion.transform.up = new_explosion.transform.position.normalized;
		new_explosion.transform.SetParent (this.transform.parent.parent);

		//Drop item
		if(UnityEngine.Random.Range(0, DROP_ELEMENT_PROBABILITY) == 0){
			GameObject new_drop_item = Instantiate(drop_element);
			new_drop_item.transform.SetParent (this.transform);
			new_drop_item.transform.localPosition = new Vector3(0,1,0);
			new_drop_item.transform.localRotation = Quaternion.identity;
			new_drop_item.transform.SetParent (this.transform.parent.parent);
			new_drop_item.GetComponent<PickableData>().key = drop_elements[enemy_type];
			new_drop_item.GetComponent<PickableData>().quantity = DROP_ELEMENT_QUANTITY * Level;
			new_drop_item.GetComponent<Rigidbody>().isKinematic = false;
			new_drop_item.GetComponent<enableKinematic>().ActiveKinematics();
			new_drop_item.SetActive(true);

			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drop_bag, 0f, false, 0.2f);
		}

		//Defeat scores
		int exp_increase = DEFEAT_ENEMY_EXP * Level * Level;
		Params.increaseExp(exp_increase);

		Destroy(this.gameObject);
	}

	/// <summary>
	/// Replaces the enemy with a frog at the same surface point, with no drop or experience, and
	/// unregisters it from the manager right away.
	/// </summary>
	public void toFrog(){
		if(enemy_status != null) Destroy(enemy_status);
		transform.parent.GetComponent<EnemiesManager>().EnemyDestroyed(this);

		GameObject new_explosion = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Little_explosion"));
		new_explosion.transform.SetParent (this.transform);
		new_explosion.transform.localPosition = new Vector3(0,0,0);
		new_explosion.transform.up = new_explosion.transform.position.normalized;
		new_explosion.transform.SetParent (this.transform.parent.parent);

		GameObject new_frog = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Frog"));
		new_frog.transform.SetParent (this.transform);
		new_frog.transform.localPosition = new Vector3(0,0,0);
		new_frog.transform.up = new_frog.transform.position.normalized;
		new_frog.transform.position = new_frog.transform.position.normalized * (Params.PLANET_RADIUS + 0.45f) * planet_scale; //The factor 0.45f depends on enemie scale and progressbar size
		new_frog.GetComponent<enableKinematic>().ActiveKinematics();
		new_frog.transform.SetParent (this.transform.parent.parent);


		new_frog.SetActive(true);

		Destroy(this.gameObject);
	}

	/// <summary>
	/// The ice block stays a child of the enemy, so it is removed with the enemy if it dies while
	/// frozen. Each axis grows by Level.
	/// </summary>
	public void toIce(float ice_time){
		GameObject new_ice= Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("IceBlock"));
		new_ice.transform.SetParent (this.transform);
		new_ice.transform.localPosition = new Vector3(0,0,0);
		new_ice.transform.up = new_ice.transform.position.normalized;
		new_ice.transform.localScale += new Vector3(1f,1f,1f) * Level;

		new_ice.SetActive(true);

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.frog, 0.5f, false, 1f);

		StartCoroutine(iceWait(ice_time, new_ice));
	}

	/// <summary>
	/// Re-applies FROZEN and stops the animation every frame, so state changes from Update or
	/// triggers cannot thaw the enemy early. The enemy always returns to WAITING after the ice
	/// time.
	/// </summary>
	private IEnumerator iceWait(float ice_time, GameObject ice_block){
		float ini_time = Time.time;
		while(Time.time - ini_time < ice_time){
			anim.Stop();
			changeStateTo(ENEMY_STATE.FROZEN);
			yield return new WaitForEndOfFrame();
		}
		changeStateTo(ENEMY_STATE.WAITING);

		Destroy(ice_block);
	}

	void Update(){
		// Starts an attack only when the enemy is on screen, the player is within
		// MIN_ATTACK_MODE_DISTANCE, and the enemy is neither frozen, spawning nor already
		// attacking.
		if(enemy_mesh.GetComponent<Renderer>().isVisible && 
		   Vector3.Distance(transform.position, character.transform.position) < MIN_ATTACK_MODE_DISTANCE &&
		   enemy_state != ENEMY_STATE.FROZEN && enemy_state != ENEMY_STATE.ATACK && enemy_state != ENEMY_STATE.SPAWN){
			enable_movement = false;
			changeStateTo(ENEMY_STATE.ATACK);

			dest_point.transform.position = character.transform.position;

		}
	}
}
