using System.Collections.Generic;

/// <summary>
/// Keeps every registered activity and those excepted from being closed together.
/// </summary>
public class ActivityManager
{
	private static ActivityManager _instance = null;

	private List<Activity> activities = new List<Activity>();
	private List<Activity> exception_list = new List<Activity>();

	public static ActivityManager getInstance()
	{
		if (_instance == null)
			_instance = new ActivityManager();
		return _instance;
	}

	public void register(Activity activity)
	{
		// Activities of a scene that was unloaded are destroyed objects (== null).
		activities.RemoveAll(a => a == null);
		activities.Add(activity);
	}

	public void addActivityToExceptionList(Activity activity)
	{
		exception_list.RemoveAll(a => a == null);
		exception_list.Add(activity);
	}
}
