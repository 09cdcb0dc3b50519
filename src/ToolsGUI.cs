using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tool bar: 1 hands, 2 axe, 3 hoe, 4 hammer, 5 torch, 6 sword, 7 staff, 9 bucket. Icon n - 1 is
/// the button of tool n; the selected one is lit.
/// </summary>
public class ToolsGUI : MonoBehaviour
{
	public Image[] tool_icons = new Image[9];

	private string[] tool_names = { "", "Axe", "Hoe", "Hammer", "Torch", "Sword", "Staff", "", "" };
	private Color unselected_color = new Color(1f, 1f, 1f, 0.4f);

	void Start()
	{
		markTool(MainActivity.getInstance().tool_selected);
	}

	/// <summary>
	/// Hands and bucket are always allowed; a tool needs its "<Name>_enabled" flag.
	/// </summary>
	public void selectTool(int n)
	{
		if (n != 1 && n != 9 && AppPlayerPrefs.getValue(tool_names[n - 1] + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT) != "1")
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("tool_locked", "Arco_dialog"), 0, 0);
			return;
		}
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		MainActivity.getInstance().tool_selected = n;
		markTool(n);
	}

	/// <summary>
	/// The spell buttons: 1 electro, 2 fire, 3 toad, 4 ice; spells are cast with the staff.
	/// </summary>
	public void selectSpell(int n)
	{
		MainActivity.getInstance().spell_selected = n;
		selectTool(7);
	}

	void markTool(int n)
	{
		for (int i = 0; i < tool_icons.Length; i++)
		{
			if (tool_icons[i])
			{
				tool_icons[i].color = i == n - 1 ? Color.white : unselected_color;
			}
		}
	}
}
