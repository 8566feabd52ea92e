/*
 * Shows the time left until a chosen CubData deadline as HH:mm:ss, refreshed every frame; SetData
 * supplies what Update reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velnotia;

[RequireComponent(typeof(Text))]
public class UITimer : MonoBehaviour {
	private Text _text;
	private CubData data;
	private TimerType timerType;

    void Awake () {
		_text = GetComponent<Text>();
	}

	public void SetData(CubData cubData, TimerType type){
		data = cubData;
		timerType = type;
	}
	
	void Update () {
		long curTime = TimelineUtils.CurrentTimeMilis();
		long endTime;
		switch(timerType){
			case TimerType.TIMER_HUNGER:
				endTime = data.hungerTime;
				break;
			case TimerType.TIMER_JOY:
				endTime = data.joyTime;
				break;
			case TimerType.TIMER_HEALTH:
				endTime = data.healTime;
				break;
			// Unknown timer types fall back to the hunger time.
			default:
				endTime = data.hungerTime;
				break;	
		}

		

		if (endTime > curTime) {
			TimeSpan ts = TimeSpan.FromMilliseconds (endTime - curTime);
			// Ticks become a DateTime only for formatting: 3,725,000 ms shows 01:02:05.
			DateTime dateTime = new DateTime (ts.Ticks);
			_text.text = dateTime.ToString("HH:mm:ss");
		} else {
			// Deadlines reached or passed show dashes.
			_text.text = "--:--:--";
		}
	}
}
