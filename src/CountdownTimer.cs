/*
 * Shows the time left until a Unix timestamp as "HH:MM" and ".SS". SetupTimer stores the end and
 * starts the timer, after which Update refreshes the labels about once per second. Once the end
 * has passed, it stops and asks the GameManager to hide the shop special offer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CountdownTimer : MonoBehaviour 
{
	private int timestampEnd;
	private int currentTime;
	private float localTime; 
	private bool timerRunning;
	private Text hoursMinutesText;
	private Text secondsText;

	private readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	void Start () 
	{
		hoursMinutesText = transform.Find("HoursMinutes").GetComponent<Text>();
		secondsText = transform.Find("Seconds").GetComponent<Text>();
	}

	void Update () 
	{
		if(timerRunning)
		{
			// Throttles refreshes to roughly one per second; the labels first change about a
			// second after SetupTimer.
			if(localTime > 1)
			{
				UpdateTimer();
				localTime = 0;
			}
			else
			{
				localTime += Time.deltaTime;
			}
		}	
	}

	private void StartTimer()
	{
		timerRunning = true;
		currentTime = (int)(System.DateTime.UtcNow - epoch).TotalSeconds;
	}

	private void UpdateTimer()
	{
		//Get our current time
		currentTime = (int)(System.DateTime.UtcNow - epoch).TotalSeconds;

		//Has our timer ended?
		if(timestampEnd < currentTime)
		{
			TimerFinished();

		}
		//No? update the timer
		else
		{
			//Get the time in seconds.
			float time = Mathf.Abs(timestampEnd - currentTime);

			// Example: 3725 seconds left gives 1 hour, leaving 125; 2 minutes, leaving 5; 5
			// seconds, shown as "01:02" and ".05".
			float hours = Mathf.Floor (time/3600); 
			time-=hours*3600;
			float minutes = Mathf.Floor(time / 60) % 60; 
			time-=minutes*60;
			float seconds = Mathf.Floor(time % 60);

			hoursMinutesText.text = hours.ToString("00") + ":" + minutes.ToString("00");
			secondsText.text  = "." + seconds.ToString("00");
		}		
	}

	public void SetupTimer(int end)
	{
		timestampEnd = end;
		StartTimer();
	}

	private void TimerFinished()
	{
		timerRunning = false;
		GameObject.Find("GameManager").GetComponent<GameManager>().HideShopSpecialOffer();
	}
}
