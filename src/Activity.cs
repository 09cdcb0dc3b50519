using UnityEngine;

/// <summary>
/// Base of the singleton behaviours (MainActivity, SoundManagerActivity...): an open/closed state
/// and a shared "Activities" parent object.
/// </summary>
public class Activity : MonoBehaviour
{
	public enum State {OPENED, OPENING, CLOSED, CLOSING}

	protected State _state = State.CLOSED;

	public State setState
	{
		set { _state = value; }
	}

	public virtual bool init()
	{
		setState = State.OPENED;
		return true;
	}

	public virtual bool finish()
	{
		setState = State.CLOSED;
		return true;
	}

	/// <summary>
	/// A singleton activity made on first use: registered, grouped and on the exception list.
	/// </summary>
	protected static T create<T>() where T : Activity
	{
		T activity = new GameObject(typeof(T).Name).AddComponent<T>();
		ActivityManager.getInstance().register(activity);
		moveToActivitiesGroup(activity);
		ActivityManager.getInstance().addActivityToExceptionList(activity);
		return activity;
	}

	/// <summary>
	/// The group is a plain scene root, so a scene load destroys it with every activity in it.
	/// </summary>
	public static void moveToActivitiesGroup(Activity a)
	{
		GameObject group = GameObject.Find("/Activities");
		if (group == null)
			group = new GameObject("Activities");
		a.transform.SetParent(group.transform);
	}
}
