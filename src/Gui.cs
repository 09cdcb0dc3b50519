using UnityEngine;

/// <summary>
/// Base of the panels shown and hidden through their CanvasGroup. The object stays active, so its
/// coroutines keep running while it is hidden.
/// </summary>
public class Gui : MonoBehaviour
{
	public bool is_visible = false;

	public virtual void show()
	{
		setVisible(true);
	}

	public virtual void hide()
	{
		setVisible(false);
	}

	void setVisible(bool b_visible)
	{
		CanvasGroup canvas_group = GetComponent<CanvasGroup>();
		canvas_group.alpha = b_visible ? 1f : 0f;
		canvas_group.interactable = b_visible;
		canvas_group.blocksRaycasts = b_visible;
		is_visible = b_visible;
	}
}
