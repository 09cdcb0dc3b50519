using UnityEngine;

/// <summary>
/// Mine panel; it starts hidden.
/// </summary>
public class MineGUI : Gui
{
	void Awake()
	{
		base.hide();
	}
}
