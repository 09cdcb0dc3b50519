/*
 * Shows a four-step daily login reward. On each show it greys every day and compares today with
 * the last saved visit date. Based on the gap in days, it highlights the current streak day,
 * advances or resets the saved streak counter, and then saves today's date. getReward pays out by
 * the counter value, which evaluateDay has already incremented; a same-day visit hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RewardsGUI : Gui
{

	public Text title;

	public Text day1;
	public Text day2;
	public Text day3;
	public Text day4;
	
	public Image day1_panel;
	public Image day2_panel;
	public Image day3_panel;
	public Image day4_panel;
	
	public Image bar1;
	public Image bar2;
	public Image bar3;
	
	public GameObject btn1;
	public GameObject btn2;
	public GameObject btn3;
	public GameObject btn4;
	
	public Text get1;
	public Text get2;
	public Text get3;
	public Text get4;

	/// <summary>
	/// Holds the streak counter as updated by evaluateDay; getReward chooses the payout from it.
	/// </summary>
	int reward_coins;
	int count_day;

	private Color32 disabled_color = new Color32(100, 100, 100, 255);
	
	
	public override void show()
	{
		base.show();

		LocalizateText();
		
		btn1.SetActive(false);
		btn2.SetActive(false);
		btn3.SetActive(false);
		btn4.SetActive(false);
		
		day1_panel.color = disabled_color;
		day2_panel.color = disabled_color;
		day3_panel.color = disabled_color;
		day4_panel.color = disabled_color;
		
		
		// A stored day of "0" means no visit was saved. Recording today makes evaluateDay see a
		// gap of 0 and hide the panel, so no reward is shown on that opening.
		if(AppPlayerPrefs.getValue( "day_" , AppPlayerPrefs.PARAM_TYPE.INT ) == "0")
		{
			AppPlayerPrefs.recordValue("year_",DateTime.Today.Year.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("month_",DateTime.Today.Month.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("day_",DateTime.Today.Day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		}
		
		evaluateDay();
	}
	
	public override void hide()
	{
		base.hide();
	}
	
	/// <summary>
	/// Runs the check once when the scene starts.
	/// </summary>
	void Start()
	{
		show();
	}

	void LocalizateText()
	{
		title.text = Language.Get( "daily_reward" , "General" ).ToUpper();

		day1.text = Language.Get( "day" , "General" ).ToUpper() + " 1";
		day2.text = Language.Get( "day" , "General" ).ToUpper() + " 2";
		day3.text = Language.Get( "day" , "General" ).ToUpper() + " 3";
		day4.text = Language.Get( "day" , "General" ).ToUpper() + " 4";

		get1.text = Language.Get( "get_it" , "General" ).ToUpper();
		get2.text = Language.Get( "get_it" , "General" ).ToUpper();
		get3.text = Language.Get( "get_it" , "General" ).ToUpper();
		get4.text = Language.Get( "get_it" , "General" ).ToUpper();
	}
	
	/// <summary>
	/// Each setDayN lights bars 1 to N-1 and the day-N label in the highlight colour, leaves the
	/// other bars in the base colour, and shows only day N's button.
	/// </summary>
	void setDay1()
	{
		bar1.color = new Color32(97, 77, 54, 255);
		bar2.color = new Color32(97, 77, 54, 255);
		bar3.color = new Color32(97, 77, 54, 255);
		
		day1.color = new Color32(74, 251, 214, 255);
		
		btn1.SetActive(true);
		day1_panel.color = new Color32(255, 255, 255, 255);
		
	}
	
	void setDay2()
	{
		bar1.color = new Color32(74, 251, 214, 255);
		bar2.color = new Color32(97, 77, 54, 255);
		bar3.color = new Color32(97, 77, 54, 255);

		day2.color = new Color32(74, 251, 214, 255);
		
		btn2.SetActive(true);
		day2_panel.color = new Color32(255, 255, 255, 255);
		
	}
	
	void setDay3()
	{
		bar1.color = new Color32(74, 251, 214, 255);
		bar2.color = new Color32(74, 251, 214, 255);
		bar3.color = new Color32(97, 77, 54, 255);
		
		day3.color = new Color32(74, 251, 214, 255);
		
		btn3.SetActive(true);
		day3_panel.color = new Color32(255, 255, 255, 255);
		
	}
	
	void setDay4()
	{
		bar1.color = new Color32(74, 251, 214, 255);
		bar2.color = new Color32(74, 251, 214, 255);
		bar3.color = new Color32(74, 251, 214, 255);
		
		day4.color = new Color32(74, 251, 214, 255);
		
		day4_panel.color = new Color32(255, 255, 255, 255);
		
		btn4.SetActive(true);
		
	}
	
	public void evaluateDay()
	{
		// int.Parse throws if a stored value isn't numeric.
		count_day = int.Parse(AppPlayerPrefs.getValue("count_day",AppPlayerPrefs.PARAM_TYPE.INT));

		int y = int.Parse(AppPlayerPrefs.getValue( "year_" , AppPlayerPrefs.PARAM_TYPE.INT ));
		int m = int.Parse(AppPlayerPrefs.getValue( "month_" , AppPlayerPrefs.PARAM_TYPE.INT ));
		int d = int.Parse(AppPlayerPrefs.getValue( "day_" , AppPlayerPrefs.PARAM_TYPE.INT ));

		// With no saved year, a fixed past date is used instead, which gives a gap above 1 and so
		// a streak reset.
		if(y == 0)
		{
			y = 2015;
			m = 10;
			d = 19;
		}


		
		DateTime d1 = new DateTime(y, m, d);
		DateTime d2 = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);		
		
		// Whole days between the saved visit and today, both taken at midnight.
		int diff = d2.Subtract(d1).Days;
		
		// A next-day visit continues the streak. Example: count_day 2 shows day 3, then stores 3,
		// so getReward pays the day-3 reward. From 3 upward, the day-4 panel repeats.
		if(diff == 1)
		{
			if(count_day == 0)
			{
				setDay1();
			}
			if(count_day == 1)
			{
				setDay2();
			}
			if(count_day == 2)
			{
				setDay3();
			}
			if(count_day >= 3)
			{
				setDay4();
			}

            Analytics.GetInstance().SendScreen("Daily_reward" + count_day.ToString());
			count_day ++;

			AppPlayerPrefs.recordValue("count_day",count_day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert,0,false,1);
		}
		else if(diff > 1)
		{
			setDay1();
			
			count_day = 1;
			AppPlayerPrefs.recordValue("count_day",count_day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert,0,false,1);

            Analytics.GetInstance().SendScreen("Daily_reward 1");
		}
		else if(diff == 0)
		{
			hide();
		}

		// Saved on every evaluation, so a second evaluation on the same day sees a gap of 0.
		AppPlayerPrefs.recordValue("year_",DateTime.Today.Year.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("month_",DateTime.Today.Month.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("day_",DateTime.Today.Day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);


	}
	
	public void getReward()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bell,0,false,1);
		// count_day is the value after evaluateDay's update: 1, 2 and 3 map to days one to three,
		// while 4 and up, or 0, take the largest reward.
		if(count_day == 1)
		{
			MainActivity.getInstance().addNumObject("Wood",10);
			MainActivity.getInstance().addNumObject("Stone",5);
		}
		else if(count_day == 2)
		{
			MainActivity.getInstance().addNumObject("Metal",5);
			MainActivity.getInstance().addNumObject("Silver",1);
		}
		else if(count_day == 3)
		{
			MainActivity.getInstance().addNumObject("Coin",50);
			MainActivity.getInstance().addNumObject("Crystal",5);
		}
		else
		{
            MainActivity.getInstance().addNumObject("Coin", 100);
			MainActivity.getInstance().addNumObject("Crystal",10);
		}
		
		hide();
	}
	
}
