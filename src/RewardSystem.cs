/*
 * Runs a seven-day daily gift streak stored in PlayerPrefs, plus an on-screen countdown. Start
 * works out which streak day today is from a saved start day and year. It restarts the streak when
 * rules about claim gaps are broken, then passes each unlocked day's claimed flag to its gift
 * button and opens the panel if any day is unclaimed. GetSaveTime, LoadTimeGift and ClaimOn each
 * set timeRemaining and start CountDownTimer. CountDownTimer ticks once a second into txt_Time and
 * sets the static hasGift at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class RewardSystem : MonoBehaviour {
	/// <summary>
	/// Key of the seven-entry bool array of claimed flags, one per streak day; Start creates it all
	/// false when missing and deletes it whenever the streak restarts.
	/// </summary>
	public static string key_data_daily_gift="daily_gift_data";
	public GameObject[] lstButton;
	public int timeRemaining;
	private string strhour;
	private string strminute;
	private string strsecond;
	public Text txt_Time;
	private const float levelPlayTimeDelay = 1f;
	internal float TotalTime = levelPlayTimeDelay;
	public GameObject obj_listDay;
	int timeTotal;
	public DateTime TimeStart ;
	public int countDay;
	public bool isShow;

	private string key_start_day="current_day";
	private string key_start_year = "current_year";
	int day_open_gift;
	int dayGifted;
	float currentTime;
	int h;
	int m;
	int s;
	long nowTime;


	private void Awake() {
	}
	internal string startTime;
	int timeTotalGlobal;
	/// <summary>
	/// Set by Start when an unlocked day is unclaimed, and by CountDownTimer when the countdown
	/// reaches zero.
	/// </summary>
	public static bool hasGift;
	public GameObject pn_DailyReward;
	// Use this for initialization
	void Start () {
		hasGift = false;	
		if (txt_Time.gameObject.activeInHierarchy) {
			txt_Time.gameObject.SetActive (false);
		}
		// Starts the countdown to local midnight before the streak checks below.
		GetSaveTime ();
		countDay = PlayerPrefs.GetInt ("Day");

		// First run: today becomes the streak's start day.
		if(!PlayerPrefs.HasKey(key_start_day)){
			PlayerPrefs.SetInt (key_start_day, DateTime.Today.DayOfYear);
			PlayerPrefs.SetInt (key_start_year, DateTime.Today.Year);
		}

		int startDatDa = PlayerPrefs.GetInt (key_start_day);
		int startYear = PlayerPrefs.GetInt (key_start_year);

		int curentDay = DateTime.Today.DayOfYear;
		int curentYear = DateTime.Today.Year;
		day_open_gift = 1;
		// A later year counts the calendar days since the start day, e.g. a start on the year's
		// last day gives day 2 on the next day.
		if(curentYear>startYear){
			day_open_gift = (DateTime.Today - new DateTime(startYear, 1, 1).AddDays(startDatDa - 1)).Days + 1;
		}
		else if(curentYear==startYear){
			// Same year: a start on day 100 seen on day 102 gives day 3. A current year below the
			// start year leaves the value at 1.
			day_open_gift = curentDay-startDatDa + 1;
			print (day_open_gift);
		}


		// The cap keeps the loop below inside the seven flags.
		if(day_open_gift>7){
			day_open_gift = 7;
		}

		// Reaching day two with no "daygifted" value restarts the streak from today.
		if(day_open_gift==2 && !PlayerPrefs.HasKey("daygifted")){
			PlayerPrefs.SetInt (key_start_day, DateTime.Today.DayOfYear);
			PlayerPrefs.DeleteKey (key_data_daily_gift);
			day_open_gift = 1;
		}

		if(PlayerPrefs.HasKey("daygifted")){
			dayGifted = PlayerPrefs.GetInt ("daygifted");
			if(day_open_gift!=2){
				// A gap over one day restarts the streak, e.g. day 5 with "daygifted" 3 gives 2.
				int day_delay = day_open_gift - dayGifted;
				if(day_delay>1){
					PlayerPrefs.SetInt (key_start_day, DateTime.Today.DayOfYear);
					PlayerPrefs.DeleteKey (key_data_daily_gift);
					PlayerPrefs.DeleteKey ("daygifted");
					day_open_gift = 1;
				}
			}
		}



		if(!PlayerPrefs.HasKey(key_data_daily_gift)){
			PlayerPrefsX.SetBoolArray (key_data_daily_gift, new bool[7]);
		}

		bool[] check_Gift = PlayerPrefsX.GetBoolArray (key_data_daily_gift);
		// Only days 1 to day_open_gift get their flag, so lstButton needs that many entries.
		for (int i = 0; i < day_open_gift; i++) {
			lstButton [i].GetComponent<ItemGift> ().SetData (check_Gift [i]);
			if(check_Gift[i]==false){
				hasGift = true;
			}
		}

		if (hasGift) {
			pn_DailyReward.SetActive(true);
			print(day_open_gift+":");
			// The panel's second child must hold a Text; it shows e.g. "Day3".
			pn_DailyReward.transform.GetChild (1).gameObject.GetComponent<Text>().text = "Day" + day_open_gift;
		}
	}

	public void LoadTimeGift(){
		string time_start = PlayerPrefs.GetString("start_time",string.Empty);
		int Day = 1;
		int h = 0;
		int m = 0;
		int s = 0;
		if(!time_start.Equals(string.Empty)){
			// Expected form is "day:hour:minute:second"; a parse failure keeps the defaults for
			// the fields not yet read.
			string[] a = time_start.Split(':');
			
			try{
				Day = int.Parse(a[0]);
				h = int.Parse(a[1]);
				m = int.Parse(a[2]);
				s = int.Parse(a[3]);
			}
			catch(Exception){
				
			}
		}
		
		
		
		DateTime now = DateTime.UtcNow;
		
		int d_2 = now.Day;
		if(d_2 < Day){
			d_2 += DateTime.DaysInMonth(now.AddMonths(-1).Year, now.AddMonths(-1).Month);
		}
		int h_2 = now.Hour;
		int m_2 = now.Minute;
		int s_2 = now.Second;
		
		
		int time_total = h*3600 + m*60 + s;
		int time_total_next = h_2*3600 + m_2*60 + s_2;
		// Seconds elapsed since the saved time, only using day-of-month, e.g. saved day 5 at
		// 10:00:00 and now day 6 at 09:00:00 gives 82800, leaving 3600.
		// A day below the saved one is in the next month.
		int time_dl = (d_2-Day)*24*3600 + (time_total_next-time_total);
		
		int time2 = 24 * 3600;
		
		// This goes negative once more than 24 hours have passed; the countdown only starts within
		// 24 hours.
		timeTotalGlobal = time2 - time_dl;
		if(time_dl>time2){
			print("thoi gian con lai la " + (time2 - time_dl));	
		}
		else{
			timeRemaining = time2 - time_dl;
			StartCoroutine(CountDownTimer());
			print("Thoi gian con lai la " + (time2 - time_dl));
		}
	}
	public void GetSaveTime(){
		DateTime now = DateTime.Now;
		// The first eight characters of TimeOfDay are hh:mm:ss. For example, 18:30:00 gives total
		// 66600 and leaves 19800 seconds to midnight.
		string a = now.TimeOfDay.ToString().Substring(0, 8);
		
		int time_h = 0;
		int time_m = 0;
		int time_s = 0;
		
		string[] a1 = a.Split(':');
		
		try{
			time_h = int.Parse(a1[0]);
			print(time_h);
			time_m = int.Parse(a1[1]);
			time_s = int.Parse(a1[2]);
		}
		catch(Exception){
			
		}
		
		int total = time_h*60*60 + time_m*60 + time_s;
		int temp = 24*60*60 - total;
		
		timeRemaining = temp;
		StartCoroutine(CountDownTimer());

	}

	public IEnumerator CountDownTimer()
	{
		while (timeRemaining > 0)
		{
			yield return new WaitForSeconds(levelPlayTimeDelay);
			// Decrementing before formatting means the first shown value is one below the start,
			// e.g. 3725 shows 01:02:04.
			timeRemaining--;
			int hour = timeRemaining / 3600;
			int temp2 = timeRemaining - hour*3600;
			int minute = temp2 / 60;
			int second = temp2 - minute*60;
			isShow = true;
				if (hour < 10)
				{
					strhour = "0" + hour + ":";
				
				}
				else
				{
					strhour = string.Empty + hour + ":";
				}
				if (minute < 10)
				{
					strminute = "0" + minute + ":";
				}
				else
				{
					strminute = string.Empty + minute + ":";
				}
				if (second < 10)
				{
					strsecond = "0" + second;
				}
				else
				{
					strsecond = string.Empty + second;
				}

			if(!txt_Time.gameObject.activeInHierarchy){
				txt_Time.gameObject.SetActive(true);
			}
			txt_Time.text = strhour + strminute + strsecond;
		}
		hasGift= true;
	}
	void Update(){
	}
	public void ClaimOn(){
		// Each claim resets the countdown to a full day and adds one to the stored "Day" count.
		timeRemaining = 24 * 60 * 60;
		if (countDay == 0) {
			countDay = 1;			
			PlayerPrefs.SetInt ("Day", countDay);
			PlayerPrefs.Save ();

		} else {
			countDay++;
			PlayerPrefs.SetInt ("Day", countDay);
			PlayerPrefs.Save ();
		}

		// Stopping the running countdown first keeps two coroutines from each decrementing
		// timeRemaining every second.
		StopAllCoroutines ();
		StartCoroutine(CountDownTimer ());
	}


	public void ShowDialog(bool check){
		if (check) {
			pn_DailyReward.SetActive(true);
			pn_DailyReward.transform.GetChild (1).gameObject.GetComponent<Text>().text = "Day" + day_open_gift;
		} else {
			pn_DailyReward.SetActive(false);
		}
	}

}
