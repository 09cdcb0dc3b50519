using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The exit question (its yes button calls MainLoadScene.Quit) and the review request.
/// </summary>
public class AlertsGUI : MonoBehaviour
{
	public GameObject exit_alert;
	public Text exit_text;
	public GameObject review_alert;
	public Text review_text;

	void Awake()
	{
		exit_alert.SetActive(false);
		review_alert.SetActive(false);
	}

	public void showExitAlert()
	{
		exit_text.text = Language.Get("exit_question", "General");
		exit_alert.SetActive(true);
	}

	public void hideExitAlert()
	{
		exit_alert.SetActive(false);
	}

	public void showReviewAlert()
	{
		review_text.text = Language.Get("review_question", "General");
		review_alert.SetActive(true);
	}

	/// <summary>
	/// Num_inits -1 stops the launch count, so the request never shows again.
	/// </summary>
	public void rate()
	{
		AppPlayerPrefs.recordValue("Num_inits", "-1", AppPlayerPrefs.PARAM_TYPE.INT);
		Analytics.GetInstance().SendEvent("Review", "rate");
		hideReviewAlert();
	}

	public void hideReviewAlert()
	{
		review_alert.SetActive(false);
	}
}
