/*
 * Keeps one cub's stat display in step with CubSystem. On enable it pulls the cub's full data
 * once, then listens for per-stat change events and refreshes only the bar whose timer fired.
 * Subclasses override the empty Update hooks to draw the values, and can override GetCubId to
 * choose which cub is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractCubView : MonoBehaviour
{
	public int memberId;

	private void OnEnable()
	{
		UpdateAll();
		CubSystem.OnCubStatUpdate += UpdateView;
	}

	private void OnDisable()
	{
		CubSystem.OnCubStatUpdate -= UpdateView;
	}

	public virtual void UpdateHungerBar(float level)
	{
	}

	public virtual void UpdateJoyBar(float level)
	{
	}

	public virtual void UpdateHealthBar(float level)
	{
	}

	public virtual void UpdateGeneralBar(float level)
	{
	}

	public virtual void UpdateOtherStats(CubData data)
	{
	}

	public virtual int GetCubId()
	{
		return memberId;
	}

	public void UpdateAll()
	{
		var cubData = CubSystem.GetCubeById(GetCubId());
		
		UpdateHungerBar(cubData.hungerLevel);
		UpdateJoyBar(cubData.joyLevel);
		UpdateHealthBar(cubData.health);
		UpdateGeneralBar(cubData.progress);
		UpdateOtherStats(cubData);
	}
	
	/// <summary>
	/// Events for other cubs are ignored, and any TimerType outside these four changes nothing.
	/// UpdateOtherStats runs only from UpdateAll.
	/// </summary>
	private void UpdateView(CubData data, TimerType type)
	{
		if (GetCubId() == data.id)
		{
			switch (type)
			{
				case TimerType.TIMER_HUNGER:
					UpdateHungerBar(data.hungerLevel);
					break;
				case TimerType.TIMER_JOY:
					UpdateJoyBar(data.joyLevel);
					break;
				case TimerType.TIMER_HEALTH:
					UpdateHealthBar(data.health);
					break;
				case TimerType.TIMER_GENERAL:
					UpdateGeneralBar(data.progress);
					break;
			}
		}
	}
}
