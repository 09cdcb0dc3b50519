/*
 * Level-up panel: showing it rings a bell, writes the localized title and current LEVEL, and sends
 * that level to analytics; hiding it clicks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces the level just reached.
/// </summary>
public class LevelUpGUI : Gui
{
	public Text title_text;
	public Text level_text;

	public override void show()
	{
		base.show();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bell, 0f, false, 1f);
		title_text.text = Language.Get("level_up", "General").ToUpper();
		level_text.text = MainActivity.getInstance().getNumObject("LEVEL").ToString();
		Analytics.GetInstance().SendEvent("Character", "Level " + level_text.text);
	}

	public override void hide()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		base.hide();
	}

	void Awake()
	{
		// Base hide, so the panel starts hidden without a click.
		base.hide();
	}
}
