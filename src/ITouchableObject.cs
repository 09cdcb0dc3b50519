/// <summary>
/// An object that reacts to a touch (ActionsManager, or the hero reaching it).
/// </summary>
public interface ITouchableObject
{
	void TouchAction();
}
