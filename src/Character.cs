/*
 * Drives the player character on a spherical world. Update steers it toward dest_point along the
 * planet surface. When its trigger touches the object selected in ActionsManager, DoAction picks a
 * coroutine from the target's layer, tag or name and from the tool selected in MainActivity. Each
 * coroutine is guarded by a private flag, may lock the GUI for a timed duration, grants items,
 * experience and WishActivity progress, and ends by calling SelectCharacter, which stops every
 * coroutine on this component and clears every flag. Health is written to the MainActivity store
 * under "Arco_PV" on each change, and reaching zero runs a timed death followed by a full revival.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Expects anim, dest_point, dummy_GO (with at least one child), character_GO, selected_base and
/// the effect objects to be assigned in the scene; Start finds ActionsManager on the /Main object.
/// </summary>
public class Character : MonoBehaviour
{
    /// <summary>
    /// Base pause in seconds between attack swings; Attack subtracts 0.1 s per AGILITY point, so
    /// AGILITY 5 gives 1.5 s.
    /// </summary>
    public float ATTACK_WAITING_TIME = 2f;
    /// <summary>
    /// current_PV is written to the store under "Arco_PV" whenever it changes; MAX_PV is rebuilt
    /// from LEVEL by calculateMaxPV and caps both damage and healing.
    /// </summary>
    public int current_PV = 100, MAX_PV = 100;
    /// <summary>
    /// dest_point is the movement target read by Update and reset by stopCharacter; dest_point2 is
    /// only hidden here.
    /// </summary>
    public Transform dest_point, dest_point2;
    public Animation anim;
    /// <summary>
    /// dummy_GO is a steering helper: it is aimed at the target and lifted above the surface so
    /// character_GO can turn toward its first child. plant_tree supplies the spawn position for
    /// planted trees and new buildings.
    /// </summary>
    public Transform character_GO, dummy_GO, break_rock, trees_parent, builds_parent, plant_tree;
    public GameObject selected_base, Hit_effect, magic_aura;
    public TorchController torch_controller;
    public ActionsManager actions_manager;
    /// <summary>
    /// Update does nothing while this is false, and stopCharacter clears it.
    /// </summary>
    public bool b_movement = false;
    private bool b_crop_enable = false;
    public GameObject cam1, cam2;
    public CharacterSpecialStates character_special_states;
    /// <summary>
    /// Upper clamp for the walking speed, overwritten in Start from AGILITY.
    /// </summary>
    public float MAX_SPEED = 3.1f;

    /// <summary>
    /// Current walking speed, stepped up and down once per frame by Update.
    /// </summary>
    private float speed;
    /// <summary>
    /// Re-entry guards: each coroutine returns at once when its own flag is already set, so a
    /// second tap cannot start the same action twice.
    /// </summary>
    private bool b_picking_object = false, b_using_torch = false, b_spell = false, b_using_bucket = false;
    public bool b_atack = false;
    /// <summary>
    /// b_cutting_tree, b_break_Rock and b_break_Crystal, together with b_crop_enable and b_build,
    /// are the lock actions checked by is_doingLockAction and cleared by endActions;
    /// b_planting_tree is not among them.
    /// </summary>
    private bool b_cutting_tree = false, b_break_Rock = false, b_break_Crystal = false, b_planting_tree = false;
    private bool b_build = false;
    public bool b_died = false;
    /// <summary>
    /// ELECTRO_SPELL_DAMAGE is the base of getMagicDamage for both damaging spells; ICE_SPELL_TIME
    /// is passed unchanged to EnemyController.toIce.
    /// </summary>
    public int ATTACK_DAMAGE = 20, ELECTRO_SPELL_DAMAGE = 80, ICE_SPELL_TIME = 20;

    //													ELECTRO -  FIRE - TOAD - ICE
    private int[] spells_cost = new int[] { 1, 3, 10, 5 };

    /// <summary>
    /// Created on the first cureCharacter call as a child of this object and reused afterwards.
    /// </summary>
    private GameObject cure_effect;

    /// <summary>
    /// Order matters here: health is loaded before the status GUI refresh, and actions_manager must
    /// be found before SelectCharacter, which writes to it.
    /// </summary>
    void Start()
    {
        character_special_states = GetComponent<CharacterSpecialStates>();

        // A stored LEVEL of 0 means no saved progress: the starting health, 100 experience points
        // and level 1 are written, and MAX_PV keeps its assigned value for this session. Otherwise
        // MAX_PV is rebuilt from LEVEL before the saved health is read.
        if (MainActivity.getInstance().getNumObject("LEVEL") == 0)
        {
            MainActivity.getInstance().setNumObject("Arco_PV", current_PV);
            MainActivity.getInstance().setNumObject("EXP_POINTS", 100);
            MainActivity.getInstance().setNumObject("LEVEL", 1);
        }
        else
        {
            calculateMaxPV();
            current_PV = MainActivity.getInstance().getNumObject("Arco_PV");
        }

        // A stored health of 0 would start the hero dead, so it is restored to 100 and saved.
        if (current_PV == 0)
        {
            current_PV = 100;
            MainActivity.getInstance().setNumObject("Arco_PV", current_PV);
        }

        MainActivity.getInstance().main_GUI.updateCharacterStatus();

        actions_manager = GameObject.Find("/Main").GetComponent<ActionsManager>();

        // Each AGILITY point adds 0.05 to the top speed, e.g. AGILITY 4 gives 3.1 + 0.2 = 3.3
        // units per second.
        MAX_SPEED = 3.1f + MainActivity.getInstance().getNumObject("AGILITY") * 0.05f;

        SelectCharacter();
    }

    /// <summary>
    /// The health cap grows by 25 per level: LEVEL 3 gives 100 + 3 * 25 = 175.
    /// </summary>
    public void calculateMaxPV()
    {
        MAX_PV = 100 + MainActivity.getInstance().getNumObject("LEVEL") * 25;
    }

    /// <summary>
    /// Each frame the character moves a straight step toward dest_point and is then projected back
    /// onto the sphere of radius PLANET_RADIUS times the parent's x scale. The planet centre is
    /// taken to be the world origin, since positions are normalized directly.
    /// </summary>
    void Update()
    {
        if (b_movement)
        {
            // Within 1 unit of the target the speed drops by 0.15 per frame. Farther away it rises
            // by 0.05 per frame below 1.5 and by 0.1 above that, so these steps count frames, not
            // seconds.
            if (Vector3.Distance(transform.position, dest_point.position) < 1f)
            {
                speed -= 0.15f;
            }
            else
            {
                if (speed < 1.5f)
                {
                    speed += 0.05f;
                }
                else
                {
                    speed += 0.1f;
                }
            }

            // Clamp to the range 1.1 to MAX_SPEED. Starting from 0 after stopCharacter, the first
            // frame lands on 1.1 either way (0 + 0.05 or 0 - 0.15, both below the floor).
            if (speed < 1.1f)
            {
                speed = 1.1f;
            }
            else if (speed > MAX_SPEED)
            {
                speed = MAX_SPEED;
            }

            // Tool 9 forces the minimum speed and the Walk clip; tool 1 uses Run2 and any other
            // tool uses Run.
            if (MainActivity.getInstance().tool_selected == 9)
            {
                speed = 1.1f;
            }

            if (MainActivity.getInstance().tool_selected == 1)
            {
                anim.Play("Run2");
            }
            else if (MainActivity.getInstance().tool_selected == 9)
            {
                anim.Play("Walk");
            }
            else
            {
                anim.Play("Run");
            }

            // When the speed sits at the 1.1 floor, including the whole time tool 9 is selected,
            // an Idle cross-fade is requested after the movement clip.
            if (speed == 1.1f)
            {
                anim.CrossFade("Idle");
            }
 

            transform.position = Vector3.MoveTowards(transform.position, dest_point.position, speed * Time.deltaTime);

            // The outward unit vector from the planet centre becomes this transform's forward
            // axis, so forward points away from the surface rather than along the path.
            Vector3 vector = transform.position.normalized;
            transform.position = vector * Params.PLANET_RADIUS * transform.parent.localScale.x;
            transform.forward = vector;

            // dummy_GO is aimed at the target and then lifted to 5 units above the planet radius;
            // character_GO then looks at the dummy's first child, using its own forward as the up
            // hint.
            dummy_GO.LookAt(dest_point);

            vector = dummy_GO.position.normalized;
            dummy_GO.position = vector * (Params.PLANET_RADIUS + 5) * transform.parent.localScale.x;

            // Only the local z rotation is kept. It is interpolated from last frame's angle with
            // factor 10 * deltaTime, e.g. about 0.17 at 60 fps, so the body turns gradually
            // instead of snapping.
            float last_z = character_GO.transform.localEulerAngles.z;

            character_GO.transform.LookAt(dummy_GO.GetChild(0).position, character_GO.forward);

            character_GO.transform.localEulerAngles = new Vector3(0, 0, character_GO.transform.localEulerAngles.z);

            character_GO.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(0, 0, last_z)), character_GO.transform.localRotation, 10f * Time.deltaTime);


            // Arrival halts the walk only when nothing is selected; with a selected object the
            // character keeps moving until the trigger contact in OnTriggerEnter. While still
            // moving, b_atack is cleared every frame, so a new Attack can start on arrival.
            if ((Vector3.Distance(transform.position, dest_point.position) < 0.5f) && (actions_manager.selected_GO == null))
            {
                stopCharacter();
            }
            else
            {
                b_atack = false;
            }
        }

    }

    /// <summary>
    /// Puts the character back into a fresh selected state: it halts movement, stops every
    /// coroutine on this component and clears all action flags, then shows the character GUI and
    /// zooms in. Each action coroutine calls this as its last step, so one action finishing also
    /// ends any other coroutine still running.
    /// </summary>
    public void SelectCharacter()
    {
        stopCharacter();

        selected_base.SetActive(true);
        actions_manager.b_character_selected = true;
        // stopCharacter above runs while the old flags are still set, so during an attack or
        // pick-up its guard leaves the walk state untouched; the coroutine is then stopped and its
        // flag cleared below.
        StopAllCoroutines();

        b_break_Rock = false;
        b_break_Crystal = false;
        b_cutting_tree = false;
        b_crop_enable = false;
        b_atack = false;
        b_build = false;
        b_planting_tree = false;
        b_using_torch = false;
        b_spell = false;
        b_using_bucket = false;
        b_picking_object = false;

        MainActivity.getInstance().main_GUI.showCharacterGUI();

        Visor3DActivity.getInstance().setZoomIn();
    }
    /// <summary>
    /// Hides the selection marker and character GUI and zooms out with zoom enabled. Unlike
    /// SelectCharacter it leaves running coroutines and flags alone, so lock actions call it right
    /// after they start.
    /// </summary>
    public void UnSelectCharacter()
    {
        stopCharacter();

        selected_base.SetActive(false);
        actions_manager.b_character_selected = false;

        MainActivity.getInstance().main_GUI.hideCharacterGUI();

        Visor3DActivity.getInstance().setZoomOut();
        Visor3DActivity.getInstance().b_zoom_enable = true;
    }
    /// <summary>
    /// Does nothing while an attack, a pick-up, tree cutting or crystal breaking is running.
    /// Otherwise it silences the four step sounds, idles the animation, zeroes the speed and parks
    /// dest_point on the surface under the character, so Update has no leftover target.
    /// </summary>
    public void stopCharacter()
    {
        if (!b_atack && !b_picking_object && (!b_cutting_tree) && (!b_break_Crystal) && (!b_break_Crystal))
        {
            SoundManagerActivity.getInstance().StopSound(SoundManagerActivity.step1, true);
            SoundManagerActivity.getInstance().StopSound(SoundManagerActivity.step2, true);
            SoundManagerActivity.getInstance().StopSound(SoundManagerActivity.step3, true);
            SoundManagerActivity.getInstance().StopSound(SoundManagerActivity.step4, true);

            b_movement = false;
            anim.CrossFade("Idle");
            speed = 0f;
            dest_point.position = transform.position.normalized * Params.PLANET_RADIUS * transform.parent.localScale.x;
            dest_point.gameObject.SetActive(false);
            dest_point2.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Contact with the object currently selected in ActionsManager halts the walk and runs the
    /// action. Separately, any collider on layer 11 not named TorchFlame costs MAX_PV / 20 health
    /// before resistance, e.g. 5 at MAX_PV 100, always with the hurt sound.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == actions_manager.selected_GO)
        {
            stopCharacter();

            DoAction(col.gameObject);

        }

        if (col.gameObject.layer == 11 && col.gameObject.name != "TorchFlame")
        {
            damageCharacter(MAX_PV / 20, true);
        }
    }

    /// <summary>
    /// Uses the same turning steps as Update but applies them at once, with no interpolation, so
    /// the character faces the target before acting or casting.
    /// </summary>
    private void lookToTarget(GameObject _target)
    {
        dummy_GO.LookAt(_target.transform.position);

        dummy_GO.position = dummy_GO.position.normalized * (Params.PLANET_RADIUS + 5) * transform.parent.localScale.x;

        float last_z = character_GO.transform.localEulerAngles.z;

        character_GO.transform.LookAt(dummy_GO.GetChild(0).position, character_GO.forward);

        character_GO.transform.localEulerAngles = new Vector3(0, 0, character_GO.transform.localEulerAngles.z);
    }

    /// <summary>
    /// A spell needs the target within 5 units and at least spells_cost[spell_selected - 1]
    /// crystals, e.g. 3 for spell 2. The crystals are removed only when the Spell coroutine applies
    /// its effect, and the target must carry an EnemyController.
    /// </summary>
    public void throwSpell(GameObject spell_target)
    {
        if (Vector3.Distance(transform.position, spell_target.transform.position) < 5f)
        {
            if (MainActivity.getInstance().getNumObject("Crystal") < spells_cost[MainActivity.getInstance().spell_selected - 1])
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("no_crystal", "Arco_dialog"));
            }
            else
            {
                lookToTarget(spell_target);

                StartCoroutine(Spell(spell_target));
            }
        }
        else
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("closer_to_target", "Arco_dialog"));
        }
    }

    /// <summary>
    /// True while a timed action holds the character: breaking, cutting, field work or building.
    /// The timed loops poll this every frame, so endActions ends any of them early, and the
    /// coroutine then goes on to grant its result anyway.
    /// </summary>
    public bool is_doingLockAction()
    {
        if(b_break_Crystal || b_break_Rock || b_cutting_tree || b_crop_enable || b_build)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears the five lock flags so running timed loops stop at their next check; planting,
    /// spells, attacks and the other guards are left untouched.
    /// </summary>
    public void endActions()
    {
        b_break_Crystal = false;
        b_break_Rock = false;
        b_cutting_tree = false;
        b_crop_enable = false;
        b_build = false;
    }

    /// <summary>
    /// Runs only while the character is selected. With tool 5 or 9, torch or bucket use starts for
    /// any target before the target type is checked. After that, the first matching branch of the
    /// layer, tag and name chain decides the action. Tree, rock, crystal and field work is refused
    /// with a warning while any enemy exists.
    /// </summary>
    void DoAction(GameObject other_object)
    {

        if (actions_manager.b_character_selected)
        {
            lookToTarget(other_object);

            if (MainActivity.getInstance().tool_selected == 5)
            {
                StartCoroutine(UseTorch());
            }

            if (MainActivity.getInstance().tool_selected == 9)
            {
                StartCoroutine(UseBucket());
            }

            // Layer 13 targets are fought: tool 1 gets only a message, tool 5 gets nothing beyond
            // the torch use above, and any other tool starts an Attack loop.
            if (other_object.layer == 13)
            {
                Debug.Log("ATTACK");

                if (MainActivity.getInstance().tool_selected == 1)
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("empty_hands", "Arco_dialog"), 1);
                }
                else if (MainActivity.getInstance().tool_selected == 5)
                {

                }
                else
                {
					
					StartCoroutine(Attack(other_object.GetComponent<EnemyController>()));
                }
            }
			else if(other_object.layer == 8 && !existEnemy() ) // Tree
			{
				
				// Tool 2 cuts the tree; with any other tool the tree handles the touch itself.
				if( MainActivity.getInstance().tool_selected == 2)
				{
					actionTree( other_object );
				}
                else
                {
                    other_object.GetComponent<TreeController>().TouchAction();
                }
			}
			else if(other_object.tag == "Rock" && !existEnemy() ) // ROCK
			{
				if( MainActivity.getInstance().tool_selected == 4)
				{
					actionBreakStone( other_object );
				}
			}
			else if(other_object.tag == "Crystal" && !existEnemy() ) // ROCK
			{
				if( MainActivity.getInstance().tool_selected == 4 )
				{
					// Crystals need Hammer_level above 1, parsed from AppPlayerPrefs as an
					// integer.
					if(int.Parse(AppPlayerPrefs.getValue("Hammer_level", AppPlayerPrefs.PARAM_TYPE.INT)) > 1)
					{
						actionBreakCrystal( other_object );
					}
					else
					{
						MainActivity.getInstance().TypeTextMessage(Language.Get("better_hammer", "Arco_dialog"));
					}
				}
			}
            else if (other_object.tag == "Pickable")
            {
                Debug.Log("Pick");

                anim.Stop();
                StartCoroutine(pickObject(other_object));
            }
            else if (other_object.tag == "Talkable")
            {
                Debug.Log("Talk");
                StartCoroutine(talkObject(other_object));
            }
            else if (other_object.GetComponent<BuildController>() != null && MainActivity.getInstance().tool_selected == 4)
            {
                MainActivity.getInstance().showActionGUI(ActionsGUI.ACTION_TYPE.UPDATE);
            }
            else if (other_object.name.Contains("Field") && !existEnemy() )
            {
                if (MainActivity.getInstance().tool_selected == 3)
                {
                    // An empty field can be sown only while the used field count stays below wells
                    // plus one, e.g. 2 wells allow 3 fields in use; the seed menu then receives
                    // the field id.
                    if (other_object.GetComponent<FieldController>().field_state == FieldController.FIELD_STATE.EMPTY && !b_crop_enable)
                    {
                        if (MainActivity.getInstance().GetNumUsedFields() < (MainActivity.getInstance().builds_manager.num_Well + 1))
                        {
                            MainActivity.getInstance().Seeds_GUI.loadSeeds(other_object.GetComponent<FieldController>().id_field);
                        }
                        else
                        {
                            MainActivity.getInstance().TypeTextMessage(Language.Get("another_well", "Arco_dialog"));
                        }
                    }
                    else if ((other_object.GetComponent<FieldController>().field_state == FieldController.FIELD_STATE.COLLECT
                    || other_object.GetComponent<FieldController>().field_state == FieldController.FIELD_STATE.LOST) && !b_crop_enable)
                    {
                        // Ripe or lost fields are cleared through freeField.
                        if (!b_crop_enable)
                            StartCoroutine(freeField(other_object));
                    }
                }
                // The field's own touch handling runs for every tool, after any work started
                // above.
                other_object.GetComponent<FieldController>().TouchAction();
            }
        }
    }

	/// <summary>
	/// Side effect: when any enemy exists, the danger message is shown each time this is evaluated,
	/// which is why callers place it after their cheaper tests.
	/// </summary>
	private bool existEnemy()
	{
		if( MainActivity.getInstance().enemies_manager.enemies_controllers.Count > 0)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("danger", "Arco_dialog"), 1);
			return true;
		}
		else
		{
			return false;
		}
	}

    /// <summary>
    /// Starts sowing a field: the character is unselected first, and cropObject selects it again
    /// when done.
    /// </summary>
    public void crop(GameObject field)
    {
        UnSelectCharacter();

        Debug.Log("Crop");

        StartCoroutine(cropObject(field));
    }

    /// <summary>
    /// The pick-up clip plays backwards from its end for 0.5 s to crouch, then forwards to stand,
    /// with Idle queued after it. The object's PickableData key and quantity are then added to the
    /// inventory, some keys unlock recipes or advance wishes, and the object is destroyed. If the
    /// object was destroyed during the wait, nothing is granted.
    /// </summary>
    IEnumerator pickObject(GameObject pickable_object)
    {
        if (!b_picking_object)
        {
            b_picking_object = true;
            anim["PickUp2"].speed = -1;
            anim["PickUp2"].time = anim["PickUp2"].length;
            anim.CrossFade("PickUp2");
            yield return new WaitForSeconds(0.5f);
            anim["PickUp2"].speed = 1;
            anim["PickUp2"].time = 0;
            anim.Play("PickUp2");
            anim.CrossFadeQueued("Idle");
            b_picking_object = false;

            SelectCharacter();
            if (pickable_object != null)
            {
                MainActivity.getInstance().addNumObject(pickable_object.GetComponent<PickableData>().key, pickable_object.GetComponent<PickableData>().quantity);

                // Axe unlocks from a Pinion; Alcohol unlocks from Limucus only once Crystal_bottle
                // is already enabled.
                if (pickable_object.GetComponent<PickableData>().key == "Pinion" && !MainActivity.getInstance().checkCraftRecipe("Axe"))
                {
                    MainActivity.getInstance().enableCraftRecipe("Axe");
                }

                if (pickable_object.GetComponent<PickableData>().key == "Limucus" && MainActivity.getInstance().checkCraftRecipe("Crystal_bottle") && !MainActivity.getInstance().checkCraftRecipe("Alcohol"))
                {
                    MainActivity.getInstance().enableCraftRecipe("Alcohol");
                }

                string pickable_key = pickable_object.GetComponent<PickableData>().key;
                int quantity = pickable_object.GetComponent<PickableData>().quantity;

                if(pickable_key == "Pinion")
                {
                    WishActivity.getInstance().updateCondition(2, 6, 1);
                }
                else if(pickable_key == "Wood")
                {
                    WishActivity.getInstance().updateCondition(2, 3, quantity);
                    WishActivity.getInstance().updateCondition(2, 10, quantity);
                    WishActivity.getInstance().updateCondition(2, 25, quantity);
                }
                else if(pickable_key == "Champignon")
                {
                    WishActivity.getInstance().updateCondition(2, 4, 1);
                }
                else if(pickable_key == "Berry")
                {
                    WishActivity.getInstance().updateCondition(2, 11, quantity);
                }
                else if(pickable_key == "Mushroom")
                {
                    WishActivity.getInstance().updateCondition(2, 16, 1);
                }
                else if(pickable_key == "Acorn")
                {
                    WishActivity.getInstance().updateCondition(2, 21, 1);
                }


                Destroy(pickable_object);
            }
        }
    }

    /// <summary>
    /// Plays UseTorch and, after one clip length, lights the torch if the selected object is a
    /// burning campfire; it then waits a second clip length before idling. The selection is read
    /// after the wait, so it can differ from the object touched.
    /// </summary>
    IEnumerator UseTorch()
    {
        if (!b_using_torch)
        {
            b_using_torch = true;
            anim.Stop();
            anim.CrossFade("UseTorch");

            yield return new WaitForSeconds((anim["UseTorch"].length));

            if (actions_manager.selected_GO != null && actions_manager.selected_GO.name.Contains("Campfire"))
            {
                if (actions_manager.selected_GO.GetComponent<CampfireController>().b_is_fire)
                {
                    torch_controller.BurnTorch();
                }
            }

            yield return new WaitForSeconds((anim["UseTorch"].length));

            anim.Stop();
            anim.CrossFade("Idle");

            b_using_torch = false;
        }
    }

    /// <summary>
    /// The cast sequence is the aura and Magic clip for one clip length, then Fire, with the effect
    /// applied at 80% of the Fire clip. spell_selected is read again at that point, so both the
    /// effect and the crystal cost follow its value after the wait.
    /// </summary>
    IEnumerator Spell(GameObject spell_target)
    {
        if (!b_spell)
        {
            b_spell = true;
            magic_aura.SetActive(true);
            anim.CrossFade("Magic");

            yield return new WaitForSeconds((anim["Magic"].length));

            anim.Play("Fire");

            yield return new WaitForSeconds((anim["Fire"].length * 0.8f));

            if (MainActivity.getInstance().spell_selected == 1) // ELECTRO SPELL
            {
                GameObject new_spell = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ElectricSpell"));
                new_spell.transform.SetParent(spell_target.transform);
                new_spell.transform.localPosition = new Vector3(0f, 0.72f, 0f);
                new_spell.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

                spell_target.GetComponent<EnemyController>().damageEnemy(getMagicDamage());
				
				WishActivity.getInstance().updateCondition(1, 9, 1);
            }
            else if (MainActivity.getInstance().spell_selected == 2) // FIRE SPELL
            {
                GameObject new_spell = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("BurnFlame"));
                new_spell.transform.SetParent(spell_target.transform);
                new_spell.transform.localPosition = new Vector3(0f, 0.72f, 0f);
                new_spell.transform.localEulerAngles = new Vector3(90f, 0f, 0f);


                // Fire damage uses integer division: with INTELLIGENCE 0 and Staff_level 1 the
                // magic damage is 85, and 85 / 8 = 10, multiplied by the target's FIRE_DAMAGE.
                spell_target.GetComponent<EnemyController>().damageEnemy((getMagicDamage() / 8) * spell_target.GetComponent<EnemyController>().FIRE_DAMAGE);
				
				WishActivity.getInstance().updateCondition(1, 18, 1);
            }
            else if (MainActivity.getInstance().spell_selected == 3) // TOAD SPELL
            {
                spell_target.GetComponent<EnemyController>().toFrog();
				
				WishActivity.getInstance().updateCondition(3, 15, 1);
            }
            else if (MainActivity.getInstance().spell_selected == 4) // ICE  SPELL
            {
                spell_target.GetComponent<EnemyController>().toIce(ICE_SPELL_TIME);
				
				WishActivity.getInstance().updateCondition(3, 19, 1);
            }

            // Crystals are charged after the effect, indexed by spell_selected - 1, so
            // spell_selected must be 1 to 4.
            MainActivity.getInstance().removeNumObject("Crystal", spells_cost[(MainActivity.getInstance().spell_selected - 1)]);


            anim.CrossFade("Idle");
            magic_aura.SetActive(false);
            b_spell = false;
        }
    }

    /// <summary>
    /// Needs a selected object. Its position is captured before waiting, so the water lands there
    /// even if the selection changes. Water appears a quarter of the way into the clip, aligned
    /// with the outward normal, and when the clip ends tool 1 is selected through ToolsGUI.
    /// </summary>
    IEnumerator UseBucket()
    {
        if (!b_using_bucket && MainActivity.getInstance().actions_manager.selected_GO != null)
        {
            b_using_bucket = true;
            anim.Stop();
            anim.CrossFade("UseBucket");
            Vector3 water_position = MainActivity.getInstance().actions_manager.selected_GO.transform.position;

            yield return new WaitForSeconds(anim["UseBucket"].length / 4f);

            GameObject new_water = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Water"));
            new_water.transform.SetParent(transform.parent);
            new_water.transform.position = water_position;

            new_water.transform.up = new_water.transform.position.normalized;

            yield return new WaitForSeconds(anim["UseBucket"].length * 3f / 4f);
            anim.CrossFade("Idle");

            GameObject.Find("/Canvas/ToolsGUI").GetComponent<ToolsGUI>().selectTool(1);

            b_using_bucket = false;
        }
    }

    /// <summary>
    /// Swings repeat while the enemy exists, both sides have health, and the enemy is still the
    /// selected object; deselecting it ends the fight after the current swing. Each swing picks
    /// clip Attack3-1 to Attack3-3 (the integer Range maximum is exclusive), deals damage 25% into
    /// the clip, finishes the clip, then waits the agility-reduced pause.
    /// </summary>
    IEnumerator Attack(EnemyController enemy)
    {
        if (!b_atack)
        {
            b_atack = true;
            anim.Stop();

            while (enemy != null && enemy.current_PV > 0 && current_PV > 0 && MainActivity.getInstance().actions_manager.selected_GO == enemy.gameObject)
            {
                int id_attack = UnityEngine.Random.Range(1, 4);

                anim.CrossFade("Attack3-" + id_attack);

                yield return new WaitForSeconds((anim["Attack3-" + id_attack].length * 0.25f));

                // The giant state multiplies melee damage by ten: 50 becomes 500.
                if (isGiant())
                {
                    enemy.damageEnemy(getAttackDamage() * 10);
                }
                else
                {
                    enemy.damageEnemy(getAttackDamage());
                }



                yield return new WaitForSeconds((anim["Attack3-" + id_attack].length * 0.75f));

                anim.CrossFade("AttackReady");

                yield return new WaitForSeconds(ATTACK_WAITING_TIME - MainActivity.getInstance().getNumObject("AGILITY") * 0.1f);
            }
            b_atack = false;

            // Idle is restored only while the character still has health.
            if (current_PV > 0)
            {
                anim.CrossFade("Idle");
            }
        }
    }

    IEnumerator talkObject(GameObject talkable_object)
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Hoe work lasts CROP_ACTION_TIME divided by Hoe_level, so level 2 halves it. Each cycle plays
    /// UseHoe forward and then backward, one clip length each, and checks every frame whether the
    /// total time is up or the lock was released. Afterwards the field becomes PLANT and one unit
    /// of its crop_type is removed, whether the loop ran its full time or ended early.
    /// </summary>
    IEnumerator cropObject(GameObject crop_object)
    {
        b_crop_enable = true;

        float ini_time = Time.time;
        float action_time = Params.CROP_ACTION_TIME / int.Parse(AppPlayerPrefs.getValue("Hoe_level", AppPlayerPrefs.PARAM_TYPE.INT));
        MainActivity.getInstance().main_GUI.LockCharacter(action_time);
        anim.Stop();

        while ((Time.time - ini_time < action_time) && (is_doingLockAction()))
        {
			// normalizedTime 0 with speed 1 plays the clip forward; the later normalizedTime 1
			// with speed -1 plays the same clip backward to its start.
			anim["UseHoe"].normalizedTime = 0;
			anim["UseHoe"].speed = 1;
			anim.Play("UseHoe");

			float ini_time2 = Time.time;
			while((Time.time - ini_time2 < anim["UseHoe"].length) && (is_doingLockAction()))
			{
				yield return new WaitForEndOfFrame();
			}

			anim["UseHoe"].normalizedTime = 1;
			anim["UseHoe"].speed =-1 ;
			anim.Play("UseHoe");

			ini_time2 = Time.time;
			while((Time.time - ini_time2 < anim["UseHoe"].length) && (is_doingLockAction()))
			{
				yield return new WaitForEndOfFrame();
			}
        }

        anim.CrossFade("Idle");

        crop_object.GetComponent<FieldController>().changeStateTo(FieldController.FIELD_STATE.PLANT);

        // checkEmptyFields is called again for each test; 0 and 1 remaining empty fields advance
        // different wishes.
        if (MainActivity.getInstance().checkEmptyFields() == 0)
        {
            WishActivity.getInstance().updateCondition(1, 26, 1);
        }
        else if (MainActivity.getInstance().checkEmptyFields() == 1)
        {
            WishActivity.getInstance().updateCondition(1, 6, 1);
        }

        MainActivity.getInstance().removeNumObject(crop_object.GetComponent<FieldController>().crop_type, 1);

        b_crop_enable = false;

        SelectCharacter();

        Params.increaseExp(Params.CROP_FIELD_ACTION);

        // Each completed sowing enables the Hammer recipe if it is not already enabled.
        if (!MainActivity.getInstance().checkCraftRecipe("Hammer"))
        {
            MainActivity.getInstance().enableCraftRecipe("Hammer");
        }
    }

    /// <summary>
    /// Clears a ripe or lost field with the same hoe loop as cropObject, but unselects the
    /// character itself instead of relying on the caller.
    /// </summary>
    IEnumerator freeField(GameObject crop_object)
    {
        b_crop_enable = true;

        UnSelectCharacter();

        float ini_time = Time.time;
        float action_time = Params.CROP_ACTION_TIME / int.Parse(AppPlayerPrefs.getValue("Hoe_level", AppPlayerPrefs.PARAM_TYPE.INT));
        MainActivity.getInstance().main_GUI.LockCharacter(action_time);
        anim.Stop();

        while ((Time.time - ini_time < action_time) && (is_doingLockAction()))
        {
			anim["UseHoe"].normalizedTime = 0;
			anim["UseHoe"].speed = 1;
			anim.Play("UseHoe");

			float ini_time2 = Time.time;
			while((Time.time - ini_time2 < anim["UseHoe"].length) && (is_doingLockAction()))
			{
				yield return new WaitForEndOfFrame();
			}
			
			anim["UseHoe"].normalizedTime = 1;
			anim["UseHoe"].speed =-1 ;
			anim.Play("UseHoe");
			
			ini_time2 = Time.time;
			while((Time.time - ini_time2 < anim["UseHoe"].length) && (is_doingLockAction()))
			{
				yield return new WaitForEndOfFrame();
			}
        }

        anim.CrossFade("Idle");

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.poof, 0f, false, 1f);

        Params.increaseExp(Params.CRAFTING_ACTION_EXP);

        b_crop_enable = false;
        SelectCharacter();

        // Reward type and count are read from the field before it is reset to EMPTY, which is the
        // last step of this coroutine.
        MainActivity.getInstance().actions_GUI.reward_crop_type = crop_object.GetComponent<FieldController>().crop_type;
        MainActivity.getInstance().actions_GUI.reward_crop_num = crop_object.GetComponent<FieldController>().getNumCrops();

		string crop_type = crop_object.GetComponent<FieldController>().crop_type;
		if(crop_type == "Wheat")
		{
			WishActivity.getInstance().updateCondition(2, 0, 1);
			WishActivity.getInstance().updateCondition(2, 9, 1);
		}
		else if(crop_type == "Carrot")
		{
			WishActivity.getInstance().updateCondition(2, 2, 1);
		}
		else if(crop_type == "Watermelon")
		{
			WishActivity.getInstance().updateCondition(2, 24, 1);
		}
		else if(crop_type == "Pumpkin")
		{
			WishActivity.getInstance().updateCondition(2, 26, 1);
		}
		else if(crop_type == "Cotton")
		{
			WishActivity.getInstance().updateCondition(2, 18, 1);
		}
		else if(crop_type == "Sunflower")
		{
			WishActivity.getInstance().updateCondition(2, 23, 1);
		}
		else if(crop_type == "Gabbage")
		{
			WishActivity.getInstance().updateCondition(2, 12, 1);
			WishActivity.getInstance().updateCondition(2, 20, 1);
		}
		else if(crop_type == "Corn")
		{
			WishActivity.getInstance().updateCondition(2, 14, 1);
		}

        // When a rewarded video ad is ready, the crop reward offer appears with a 1 in 4 chance,
        // since Range(0, 4) yields 0 to 3.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            if (UnityEngine.Random.Range(0, 4) == 0)
            {
                MainActivity.getInstance().actions_GUI.showAction(ActionsGUI.ACTION_TYPE.CROP_REWARD);
            }
        }

        crop_object.GetComponent<FieldController>().changeStateTo(FieldController.FIELD_STATE.EMPTY);
    }
	/// <summary>
	/// Starts cutTree and then unselects; cutTree finishes by selecting again.
	/// </summary>
	void actionTree( GameObject Tree )
	{
		if(!b_cutting_tree)
        {
            Debug.Log("Cut tree");

            anim.Stop ();
            StartCoroutine (cutTree (Tree));
            UnSelectCharacter ();
        }

	}
    /// <summary>
    /// Runs for CUT_TREE_TIME divided by Axe_level, cross-fading Cut every frame, then queues Idle
    /// and waits 0.5 s before felling.
    /// </summary>
    IEnumerator cutTree(GameObject Tree)
    {
        if (Tree.GetComponent<TreeController>().tree_state != TreeController.TREE_STATE.CUTED)
        {
            b_cutting_tree = true;

            float ini_time = Time.time;
            float action_time = Params.CUT_TREE_TIME / int.Parse(AppPlayerPrefs.getValue("Axe_level", AppPlayerPrefs.PARAM_TYPE.INT));
            MainActivity.getInstance().main_GUI.LockCharacter(action_time);

            while ((Time.time - ini_time < action_time) && (is_doingLockAction()))
            {
                yield return new WaitForEndOfFrame();
                anim.CrossFade("Cut");
            }
            anim.CrossFadeQueued("Idle");

            yield return new WaitForSeconds(0.5f);

            // The tree may be gone after the wait, so it and its controller are checked again before
            // it is felled.
            if (Tree != null && Tree.GetComponent<TreeController>())
            {
                Tree.GetComponent<TreeController>().TreeCuted();
            }

            Params.increaseExp(Params.CRAFTING_ACTION_EXP);
            b_cutting_tree = false;
            SelectCharacter();
        }
    }

    void actionBreakStone(GameObject Rock)
    {
        if (!b_break_Rock)
        {
            Debug.Log("Break Stone");

            anim.Stop();
            StartCoroutine(breakRock(Rock));
            UnSelectCharacter();
        }

    }
    /// <summary>
    /// Uses the same timed loop as cutTree with BREAK_ROCK_TIME and Hammer_level. It always yields
    /// 3 Stone, and the rock object itself is not changed here.
    /// </summary>
    IEnumerator breakRock(GameObject Rock)
    {
        b_break_Rock = true;

        float ini_time = Time.time;
        float action_time = Params.BREAK_ROCK_TIME / int.Parse(AppPlayerPrefs.getValue("Hammer_level", AppPlayerPrefs.PARAM_TYPE.INT));
        MainActivity.getInstance().main_GUI.LockCharacter(action_time);
        while ((Time.time - ini_time < action_time) && (is_doingLockAction()))
        {
            yield return new WaitForEndOfFrame();
            anim.CrossFade("Cut");
        }
        anim.CrossFadeQueued("Idle");

        yield return new WaitForSeconds(0.5f);

        MainActivity.getInstance().addNumObject("Stone", 3);
        WishActivity.getInstance().updateCondition(2, 5, 3);
        WishActivity.getInstance().updateCondition(2, 15, 3);
        WishActivity.getInstance().updateCondition(2, 22, 3);


        Params.increaseExp(Params.CRAFTING_ACTION_EXP);
        b_break_Rock = false;
        SelectCharacter();

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.rock_drop, 0f, false, 0.2f);

        // The mineral find chance is 1 in (6 - Hammer_level): level 1 gives Range(0, 5), 1 in 5;
        // level 3 gives 1 in 3.
        if (UnityEngine.Random.Range(0, 6 - int.Parse(AppPlayerPrefs.getValue("Hammer_level", AppPlayerPrefs.PARAM_TYPE.INT))) == 0)
        {
            MainActivity.getInstance().actions_GUI.showAction(ActionsGUI.ACTION_TYPE.MINERALS_FOUND);
        }


    }

    void actionBreakCrystal(GameObject Crystal)
    {
        if (!b_break_Crystal)
        {
            Debug.Log("Break Crystal");

            anim.Stop();
            StartCoroutine(breakCrystal(Crystal));
            UnSelectCharacter();
        }

    }
    /// <summary>
    /// Timed like breakRock. A rock with UniqueCrystalRockController yields what ExtractCrystal(3)
    /// returns, and any other rock yields 3. The object must also carry CrystalRockController,
    /// which is read after the reward.
    /// </summary>
    IEnumerator breakCrystal(GameObject Crystal)
    {
        b_break_Crystal = true;

        float ini_time = Time.time;
        float action_time = Params.BREAK_ROCK_TIME / int.Parse(AppPlayerPrefs.getValue("Hammer_level", AppPlayerPrefs.PARAM_TYPE.INT));
        MainActivity.getInstance().main_GUI.LockCharacter(action_time);
        while ((Time.time - ini_time < action_time) && (is_doingLockAction()))
        {
            yield return new WaitForEndOfFrame();
            anim.CrossFade("Cut");
        }
        anim.CrossFadeQueued("Idle");
        yield return new WaitForSeconds(0.5f);

        if (Crystal.GetComponent<UniqueCrystalRockController>() != null)
        {
            MainActivity.getInstance().addNumObject("Crystal", Crystal.GetComponent<UniqueCrystalRockController>().ExtractCrystal(3));
        }
        else
        {
            MainActivity.getInstance().addNumObject("Crystal", 3);
        }

        WishActivity.getInstance().updateCondition(2, 7, 1);
        WishActivity.getInstance().updateCondition(2, 19, 3);

        Params.increaseExp(Params.CRAFTING_ACTION_EXP);

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.break_crystal, 0f, false, 0.2f);

        b_break_Crystal = false;
        SelectCharacter();

        // Meteo crystals give a 1 in 3 chance of a seeds find and are destroyed after one
        // extraction.
        if (Crystal.GetComponent<CrystalRockController>().type == "Meteo")
        {
            if (UnityEngine.Random.Range(0, 3) == 0)
            {
                MainActivity.getInstance().actions_GUI.showAction(ActionsGUI.ACTION_TYPE.SEEDS_FOUND);
            }

			Destroy(Crystal);
        }

        if (!MainActivity.getInstance().checkCraftRecipe("Staff"))
        {
            MainActivity.getInstance().enableCraftRecipe("Staff");
        }
    }
	
	/// <summary>
	/// Refused while planting is already running or while any enemy exists, in which case the
	/// danger message is shown.
	/// </summary>
	public void plantTree(int id_tree)
	{


        if (!b_planting_tree)
		{
            if(existEnemy() == false )
            { 
			    StartCoroutine (waitPlantTree (id_tree));
            }
		}
	}
	
	/// <summary>
	/// Digs with one UseHoe clip, then sets the seed with the same reversed-then-forward PickUp2
	/// motion as pickObject. The GUI lock lasts the hoe clip plus 1 s to cover the 0.5 s planting
	/// step. id_tree 1 to 3 selects Pine1 or Pine2, one of Encine1 to Encine3, or Bush, spending
	/// one Pinion, Acorn or Berry.
	/// </summary>
	IEnumerator waitPlantTree(int id_tree)
	{
		
		b_planting_tree = true;
		UnSelectCharacter ();
		
		anim.Stop();
		anim["UseHoe"].time = 0; // Its digging
		anim["UseHoe"].speed = 1;
		anim.Play("UseHoe");
		
		MainActivity.getInstance().main_GUI.LockCharacter(anim["UseHoe"].length + 1f);
		yield return new WaitForSeconds((anim["UseHoe"].length));
		
		anim["PickUp2"].speed = -1;		// IT'S PLANTING
		anim["PickUp2"].time = anim["PickUp2"].length;
		anim.CrossFade("PickUp2");
		yield return new WaitForSeconds(0.5f);
		anim["PickUp2"].speed = 1;
		anim["PickUp2"].time = 0;
		anim.Play("PickUp2");
		anim.CrossFadeQueued("Idle");
		
		string tree_name = string.Empty;
		if (id_tree == 1) 
		{
			tree_name = "Pine" + UnityEngine.Random.Range (1, 3);
			MainActivity.getInstance ().removeNumObject ("Pinion", 1);
			WishActivity.getInstance().updateCondition(2, 1, 1);
			WishActivity.getInstance().updateCondition(2, 17, 1);
		} else if (id_tree == 2) 
		{
			tree_name = "Encine" + UnityEngine.Random.Range (1, 4);
			MainActivity.getInstance ().removeNumObject ("Acorn", 1);
			WishActivity.getInstance().updateCondition(2, 8, 1);

		} else if (id_tree == 3) 
		{
			
			tree_name = "Bush";
			MainActivity.getInstance ().removeNumObject ("Berry", 1);
			WishActivity.getInstance().updateCondition(2, 13, 1);
		}
		
		// The tree is placed at plant_tree, and its up axis is set to the outward radial direction
		// so it stands upright on the sphere.
		GameObject new_tree = Instantiate<GameObject>( TemplatesActivity.getInstance().getTemplateGObyName(tree_name) );
		new_tree.transform.SetParent(trees_parent);
		new_tree.transform.position =  plant_tree.transform.position;
		
		new_tree.transform.up = new_tree.transform.position.normalized;
		
		Params.increaseExp(Params.PLANT_TREE_ACTION);

		b_planting_tree = false;
		SelectCharacter ();
	}

    /// <summary>
    /// Guarded by b_build and the enemy check; the waitBuild coroutine reselects the character when
    /// it is done.
    /// </summary>
    public void Build(int id_build)
    {
        if (!b_build)
        {
            if(existEnemy() == false )
            { 
                UnSelectCharacter();
                StartCoroutine(waitBuild(id_build));
            }
        }
    }

    public void UpdateBuild()
    {
        if (!b_build)
        {
            if(existEnemy() == false )
            { 
                UnSelectCharacter();
                StartCoroutine(waitUpdateBuild());
            }
        }
    }

    /// <summary>
    /// Reads the BuildController from the selected object before any wait, so the selection must be
    /// a building when UpdateBuild is called. After BUILD_ACTION_TIME divided by Hammer_level, the
    /// materials listed for the building's current build_level are spent, and then UpdateBuilding
    /// is called.
    /// </summary>
    IEnumerator waitUpdateBuild()
    {
        BuildController build_updated = MainActivity.getInstance().actions_manager.selected_GO.GetComponent<BuildController>();

        b_build = true;
        float ini_time = Time.time;
        float action_time = Params.BUILD_ACTION_TIME / int.Parse(AppPlayerPrefs.getValue("Hammer_level", AppPlayerPrefs.PARAM_TYPE.INT));
        MainActivity.getInstance().main_GUI.LockCharacter(action_time);
        anim.Stop();
        anim["UseHoe"].speed = 1f;
        while ((Time.time - ini_time < action_time) && (is_doingLockAction()))
        {
            anim.CrossFade("UseHoe");
            yield return new WaitForEndOfFrame();
        }

        string key = build_updated.build_type;
        int current_level = build_updated.build_level;
        // Materials come from builds_manager by build_type and are indexed by the level read
        // before UpdateBuilding runs.
        int num_materials = MainActivity.getInstance().builds_manager.getBuild(key).materials[current_level].Count;
        for (int i = 0; i < num_materials; i++)
        {
            MainActivity.getInstance().removeNumObject(MainActivity.getInstance().builds_manager.getBuild(key).materials[current_level][i].key, 
                MainActivity.getInstance().builds_manager.getBuild(key).materials[current_level][i].number);
        }

        Analytics.GetInstance().SendEvent("Character", "Build " + build_updated.build_type);
		
		build_updated.UpdateBuilding();
		
		b_build = false;
		SelectCharacter();
		
    }

    /// <summary>
    /// Timed like waitUpdateBuild. Then id_build 1, 2 or 3 selects Campfire, Well or Bridge, spends
    /// that building's level-0 materials and spawns its template at plant_tree, upright on the
    /// sphere. A campfire also enables the Torch recipe.
    /// </summary>
    IEnumerator waitBuild(int id_build)
    {
        b_build = true;
        UnSelectCharacter();

        float ini_time = Time.time;
        float action_time = Params.BUILD_ACTION_TIME / int.Parse(AppPlayerPrefs.getValue("Hammer_level", AppPlayerPrefs.PARAM_TYPE.INT));
        MainActivity.getInstance().main_GUI.LockCharacter(action_time);
        anim.Stop();
        anim["UseHoe"].speed = 1f;
        while ((Time.time - ini_time < action_time) && (is_doingLockAction()))
        {
            anim.CrossFade("UseHoe");
            yield return new WaitForEndOfFrame();
        }
        

        string build_name = string.Empty;
        if (id_build == 1)
        {
            build_name = "Campfire";

            WishActivity.getInstance().updateCondition(0, 7, 1);

            for (int i = 0; i < MainActivity.getInstance().builds_manager.Campfire.materials[0].Count; i++)
            {
                MainActivity.getInstance().removeNumObject(MainActivity.getInstance().builds_manager.Campfire.materials[0][i].key, MainActivity.getInstance().builds_manager.Campfire.materials[0][i].number);
            }

            if (!MainActivity.getInstance().checkCraftRecipe("Torch"))
            {
                MainActivity.getInstance().enableCraftRecipe("Torch");
            }

        }
        else if (id_build == 2)
        {
            build_name = "Well";

            WishActivity.getInstance().updateCondition(0, 3, 1);
            for (int i = 0; i < MainActivity.getInstance().builds_manager.Well.materials[0].Count; i++)
            {
                MainActivity.getInstance().removeNumObject(MainActivity.getInstance().builds_manager.Well.materials[0][i].key, MainActivity.getInstance().builds_manager.Well.materials[0][i].number);
            }
        }
        else if (id_build == 3)
        {
            build_name = "Bridge";

            for (int i = 0; i < MainActivity.getInstance().builds_manager.Bridge.materials[0].Count; i++)
            {
                MainActivity.getInstance().removeNumObject(MainActivity.getInstance().builds_manager.Bridge.materials[0][i].key, MainActivity.getInstance().builds_manager.Bridge.materials[0][i].number);
            }
        }


        Analytics.GetInstance().SendEvent("Character", "Build "+ build_name);

        GameObject new_build = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName(build_name));
        new_build.transform.SetParent(builds_parent);
        new_build.transform.position = plant_tree.transform.position;

        new_build.transform.up = new_build.transform.position.normalized;
        
        Params.increaseExp(Params.BUILDING_ACTION_EXP);
        
        b_build = false;
        SelectCharacter();
    }

    /// <summary>
    /// Marks the death, stops every action coroutine, unselects and starts DeathCoroutine.
    /// StopAllCoroutines has to come before StartCoroutine, or the death sequence would be stopped
    /// as well.
    /// </summary>
    void Die()
    {
        b_died = true;
        StopAllCoroutines();

        UnSelectCharacter();

        Debug.Log("Die!");
        anim.Stop();

        Analytics.GetInstance().SendEvent("Character", "Die");

        StartCoroutine(DeathCoroutine());
    }

    /// <summary>
    /// Plays the Death clip for 2 s and fades, then after 0.5 s clears any enemies with a loot
    /// offer and removes poison. The GUI is locked and its two action buttons hidden for 10 s,
    /// after which cureCharacter(10000) refills health to MAX_PV and the character is reselected.
    /// </summary>
    IEnumerator DeathCoroutine()
    {
        anim.CrossFade("Death");

        yield return new WaitForSeconds(2f);

        MainActivity.getInstance().fade(0f);

        yield return new WaitForSeconds(0.5f);

        if (MainActivity.getInstance().enemies_manager.enemies_controllers.Count > 0)
        {
            MainActivity.getInstance().enemies_manager.DestroyAllEnemies();
            MainActivity.getInstance().actions_GUI.showAction(ActionsGUI.ACTION_TYPE.ENEMIES_LOOT);
        }
        if (character_special_states.FindState(CharacterSpecialStates.SPECIAL_STATE.POISONED))
        {
            character_special_states.removePoisonedState();
        }

        MainActivity.getInstance().main_GUI.LockCharacter(10f);
        MainActivity.getInstance().main_GUI.break_action_Btn.SetActive(false);
        MainActivity.getInstance().main_GUI.end_action_Btn.SetActive(false);
        yield return new WaitForSeconds(10f);

        cureCharacter(10000);
        anim.CrossFade("Idle");
        b_died = false;

        SelectCharacter();
    }

    /// <summary>
    /// Ignored once health is 0. RESISTENCE is subtracted, the result is clamped to 0..10000, and
    /// it is divided by 10 in integers while giant: 30 damage with RESISTENCE 5 gives 25, or 2 when
    /// giant. Each hit updates the stored health and the status GUI and blends in Wound.
    /// </summary>
    public void damageCharacter(int damage, bool b_force_au = false)
    {
        if (current_PV > 0)
        {
            damage -= MainActivity.getInstance().getNumObject("RESISTENCE");
            damage = Mathf.Clamp(damage, 0, 10000);

            if (isGiant())
            {
                damage = damage / 10;
            }

            // Toggling off and then on re-enables the hit effect, so its enable-time behaviour
            // runs again on each hit.
            Hit_effect.SetActive(false);
            Hit_effect.SetActive(true);
            current_PV = Mathf.Clamp(current_PV - damage, 0, MAX_PV);
            MainActivity.getInstance().setNumObject("Arco_PV", current_PV);

            MainActivity.getInstance().main_GUI.updateCharacterStatus();

            anim.Blend("Wound");

            // At 10% of MAX_PV or less the looping heartbeat is restarted, e.g. 15 of 150;
            // cureCharacter stops it again once health is above 10%.
            if (((float)current_PV / MAX_PV) <= 0.1f)
            {
                SoundManagerActivity.getInstance().StopSound(SoundManagerActivity.heart, true);
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.heart, 0f, true, 0.3f);
            }

            if (current_PV == 0)
            {
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.character_au, 0f, false, 0.1f);
                Die();
            }
            else if (UnityEngine.Random.Range(0, 2) == 0 || b_force_au)
            {
                // On a surviving hit the hurt sound plays half the time, or always when forced,
                // unless it is already playing.
                if (!SoundManagerActivity.getInstance().IsPlayingSound(SoundManagerActivity.character_au))
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.character_au, 0f, false, 0.1f);
                }
            }
        }
    }

	

	
    /// <summary>
    /// Healing is clamped to MAX_PV, so a large value such as 10000 refills health completely.
    /// </summary>
    public void cureCharacter(int cure_pv)
    {
        if (cure_effect == null)
        {
            cure_effect = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Cure_effect"));
            cure_effect.transform.SetParent(transform);
            cure_effect.transform.localPosition = new Vector3(0f, 1f, 0f);
        }

        current_PV = Mathf.Clamp(current_PV + cure_pv, 0, MAX_PV);
        MainActivity.getInstance().setNumObject("Arco_PV", current_PV);
        MainActivity.getInstance().main_GUI.updateCharacterStatus();

        if (((float)current_PV / MAX_PV) > 0.1f)
        {
            SoundManagerActivity.getInstance().StopSound(SoundManagerActivity.heart, true);
        }
    }

    /// <summary>
    /// Both state queries read the CharacterSpecialStates component fetched in Start.
    /// </summary>
    public bool isInvisible()
    {
        return character_special_states.FindState(CharacterSpecialStates.SPECIAL_STATE.INVISIBLE);
    }

    public bool isGiant()
    {
        return character_special_states.FindState(CharacterSpecialStates.SPECIAL_STATE.GIANT);
    }

    /// <summary>
    /// Melee damage is ATTACK_DAMAGE plus 5 per FORCE point plus a bonus from the selected tool's
    /// level. For example, FORCE 2 with tool 6 at Sword_level 2 gives 20 + 10 + 20 = 50. Tools
    /// without a listed bonus add nothing.
    /// </summary>
    private int getAttackDamage()
    {
        int force_bonus = MainActivity.getInstance().getNumObject("FORCE") * 5;
        int tool_bonus = 0;
        if (MainActivity.getInstance().tool_selected == 2)
        {
            tool_bonus = 4 * int.Parse(AppPlayerPrefs.getValue("Axe_level", AppPlayerPrefs.PARAM_TYPE.INT));
        }
        else if (MainActivity.getInstance().tool_selected == 3)
        {
            tool_bonus = 2 * int.Parse(AppPlayerPrefs.getValue("Hoe_level", AppPlayerPrefs.PARAM_TYPE.INT));
        }
        else if (MainActivity.getInstance().tool_selected == 4)
        {
            tool_bonus = 4 * int.Parse(AppPlayerPrefs.getValue("Hammer_level", AppPlayerPrefs.PARAM_TYPE.INT));
        }
        else if (MainActivity.getInstance().tool_selected == 6)
        {
            tool_bonus = 10 * int.Parse(AppPlayerPrefs.getValue("Sword_level", AppPlayerPrefs.PARAM_TYPE.INT));
        }
        else if (MainActivity.getInstance().tool_selected == 7)
        {
            tool_bonus = 3 * int.Parse(AppPlayerPrefs.getValue("Staff_level", AppPlayerPrefs.PARAM_TYPE.INT));
        }
        return ATTACK_DAMAGE + force_bonus + tool_bonus;
    }

    /// <summary>
    /// ELECTRO_SPELL_DAMAGE plus 5 per INTELLIGENCE point plus 5 per Staff_level: INTELLIGENCE 2
    /// and Staff_level 3 give 80 + 10 + 15 = 105.
    /// </summary>
    private int getMagicDamage()
    {
        int intelligence_bonus = MainActivity.getInstance().getNumObject("INTELLIGENCE") * 5;
        int tool_bonus = 5 * int.Parse(AppPlayerPrefs.getValue("Staff_level", AppPlayerPrefs.PARAM_TYPE.INT));
        return ELECTRO_SPELL_DAMAGE + intelligence_bonus + tool_bonus;
    }
}
