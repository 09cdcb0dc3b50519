/*
 * Turns short taps into world actions. A press that starts off the UI records a time. A release
 * less than 0.3 seconds later casts a ray through the pointer and picks one hit. The tap then
 * either walks the character to a point on the planet, selects another object and sends the
 * character toward it or makes it cast at it, or calls the object's touch action when no character
 * is selected. dest_point and dest_point2 mark the walk target, and enableCollision turns the
 * chosen object's collider back on at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ActionsManager : MonoBehaviour
{
    public GameObject dest_point;
    public GameObject dest_point2;
    public GameObject selected_GO;
    public GameObject Planet;
    public Character character_movement;
    /// <summary>
    /// When set, taps steer the character; when clear, only objects tagged TouchElement react.
    /// </summary>
    public bool b_character_selected = false;


    /// <summary>
    /// Time of the last press that began off the UI. A release counts as a tap only if it comes
    /// less than 0.3 seconds after this.
    /// </summary>
    float ini_action_time;

    // Update is called once per frame
    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            // Taps over UI never set the start time, but release still compares against the last
            // time that was recorded. With no touch (a mouse), the mouse pointer (-1) is asked.
            if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {
                ini_action_time = Time.time;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (Time.time - ini_action_time < 0.3f)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit[] hits = Physics.RaycastAll(ray);
                int collision_id = 0;
                float distance_to_camera = 1000f;
                GameObject collision = null;
                Vector3 hit_point = new Vector3();
                // RaycastAll returns hits in no set order, so the loop picks its own. Hits on
                // layer 4, objects named Character and objects tagged No action are skipped. With
                // a character selected, the first Pickable or layer 13 hit in array order wins at
                // once, even over a nearer hit already kept. Otherwise the nearest hit closer than
                // 1000 units to the camera is kept. Example: a planet hit at 12 units followed by
                // a Pickable at 20 gives the Pickable.
                for (; collision_id < hits.Length; collision_id++)
                {
                    if (hits[collision_id].collider.gameObject.layer != 4 && hits[collision_id].collider.gameObject.name != "Character" && hits[collision_id].collider.gameObject.tag != "No action")
                    {
                        if (b_character_selected)
                        {
                            if (hits[collision_id].collider.gameObject.tag == "Pickable")
                            {
                                collision = hits[collision_id].collider.gameObject;
                                hit_point = hits[collision_id].point;
                                break;
                            }
                            else if (hits[collision_id].collider.gameObject.layer == 13)
                            {
                                collision = hits[collision_id].collider.gameObject;
                                hit_point = hits[collision_id].point;
                                break;
                            }
                        }

                        if (Vector3.Distance(hits[collision_id].point, Camera.main.transform.position) < distance_to_camera)
                        {
                            collision = hits[collision_id].collider.gameObject;
                            hit_point = hits[collision_id].point;
                            distance_to_camera = Vector3.Distance(hits[collision_id].point, Camera.main.transform.position);
                        }
                    }
                }

                if (collision != null)
                {
                    // Tapping the planet with no character selected does nothing, and taps within
                    // 0.5 units of the character are ignored.
                    if (collision == Planet && b_character_selected)
                    {
                        if (Vector3.Distance(hit_point, character_movement.transform.position) > 0.5f)
                        {
                            dest_point.transform.position = hit_point;
                            character_movement.b_movement = true;
                            selected_GO = null;
                            // Facing along the position vector turns the marker away from the
                            // world origin.
                            dest_point.transform.forward = dest_point.transform.position.normalized;
                            dest_point.SetActive(true);
                            dest_point2.SetActive(false);
                        }
                    }
                    else if (collision != Planet)
                    {
                        selected_GO = collision;
                        // The collider stays off until the end of this frame, so later raycasts in
                        // the same frame pass through the object.
                        selected_GO.GetComponent<Collider>().enabled = false;
                        StartCoroutine(enableCollision(selected_GO));
                        if (b_character_selected)
                        {
                            if (MainActivity.getInstance().tool_selected == 7 && collision.layer == 13)
                            {
                                dest_point.transform.position = character_movement.transform.position;
                                character_movement.b_movement = false;
                                dest_point.SetActive(false);
                                character_movement.stopCharacter();
                                character_movement.throwSpell(collision);
                            }
                            else
                            {
                                // Projects the target onto the planet's surface. With
                                // PLANET_RADIUS 10 and scale 2, an object at (0, 30, 0) gives (0,
                                // 20, 0).
                                dest_point.transform.position = selected_GO.transform.position.normalized * Params.PLANET_RADIUS * Planet.transform.localScale.x;
                                character_movement.b_movement = true;
                                dest_point.SetActive(false);
                                dest_point2.transform.position = dest_point.transform.position;
                                dest_point2.transform.forward = dest_point2.transform.position.normalized;
                                dest_point2.SetActive(true);
                            }
                        }
                        else if(collision.tag == "TouchElement")
                        {
                            collision.GetComponent<ITouchableObject>().TouchAction();
                        }
                    }
                }

            }
        }
    }

    IEnumerator enableCollision(GameObject collision)
    {
        yield return new WaitForEndOfFrame();
        collision.GetComponent<Collider>().enabled = true;
    }
}
