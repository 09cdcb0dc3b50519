using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Life bar over an enemy on screen, with the last damage shown briefly. EnemyController sizes
/// the bar; this follows the enemy and goes with it.
/// </summary>
public class EnemyStatusController : MonoBehaviour
{
	public EnemyController enemy_controller;
	public RectTransform lifeBar;
	public Text damage_text;

	private const float DAMAGE_TIME = 1f;
	private int damage_id = 0;

	void Awake()
	{
		damage_text.gameObject.SetActive(false);
	}

	void Update()
	{
		// The template under /Templates has no enemy and must stay.
		if (object.ReferenceEquals(enemy_controller, null)) return;
		if (enemy_controller == null)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = Camera.main.WorldToScreenPoint(enemy_controller.transform.position + enemy_controller.transform.up);
	}

	public void Damage(int n)
	{
		damage_id++;
		damage_text.text = "-" + n;
		damage_text.gameObject.SetActive(true);
		StartCoroutine(HideDamage(damage_id));
	}

	IEnumerator HideDamage(int id)
	{
		yield return new WaitForSeconds(DAMAGE_TIME);
		if (id == damage_id)
		{
			damage_text.gameObject.SetActive(false);
		}
	}
}
