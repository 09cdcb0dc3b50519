using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a raid of enemies onto the planet and ends it (events unlocked, loot owed cleared) when
/// the last one goes.
/// </summary>
public class EnemiesManager : MonoBehaviour
{
	public List<EnemyController> enemies_controllers = new List<EnemyController>();
	// Template names, in the order the hero's level brings them (that of the fight wishes' drops).
	public string[] enemy_templates = { "Bug", "Lyme", "Poison_flower", "Giant_bee", "Venom_spider", "Carnivorous_plant", "Bat", "Fire_demon" };

	private const int MAX_ENEMIES = 5;

	public void IniEnemiesIncursion()
	{
		// Raids come above level 3. Hero levels 4-6 meet level 1 enemies, 7-9 level 2, then level
		// 3; two enemies at level 4, one more every two levels; one more kind each level.
		int hero_level = MainActivity.getInstance().getNumObject("LEVEL");
		int enemy_level = Mathf.Clamp((hero_level - 1) / 3, 1, 3);
		int num_enemies = Mathf.Clamp(hero_level / 2, 2, MAX_ENEMIES);
		int num_types = Mathf.Clamp(hero_level - 2, 1, enemy_templates.Length);

		for (int i = 0; i < num_enemies; i++)
		{
			GameObject enemy = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName(enemy_templates[Random.Range(0, num_types)]));
			enemy.transform.SetParent(transform);
			enemy.SetActive(true);
			EnemyController enemy_controller = enemy.GetComponent<EnemyController>();
			enemy_controller.setLevel(enemy_level);
			enemy_controller.setRandomPosition();
			enemies_controllers.Add(enemy_controller);
		}
	}

	public void EnemyDestroyed(EnemyController enemy)
	{
		if (enemies_controllers.Remove(enemy) && enemies_controllers.Count == 0)
		{
			EndIncursion();
			MainActivity.getInstance().showActionGUI(ActionsGUI.ACTION_TYPE.ENEMIES_LOOT);
		}
	}

	/// <summary>
	/// Ends the raid without the loot panel (the hero's death shows it itself).
	/// </summary>
	public void DestroyAllEnemies()
	{
		foreach (EnemyController enemy in enemies_controllers)
		{
			Destroy(enemy.gameObject);
		}
		enemies_controllers.Clear();
		EndIncursion();
	}

	private void EndIncursion()
	{
		AppPlayerPrefs.recordValue("Enemies_enabled", "0", AppPlayerPrefs.PARAM_TYPE.INT);
		MainActivity.getInstance().b_events_locked = false;
	}
}
