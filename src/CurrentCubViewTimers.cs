/// <summary>
/// On each stats refresh, runs the base name and sex update and then passes the same cub data to
/// the hunger, joy and health timers.
/// </summary>
public class CurrentCubViewTimers : CurrentCubView
{
    public UITimer hungerTimer;
    public UITimer joyTimer;
    public UITimer healthTimer;

    public override void UpdateOtherStats(CubData data)
    {
        base.UpdateOtherStats(data);
        hungerTimer.SetData(data, TimerType.TIMER_HUNGER);
        joyTimer.SetData(data, TimerType.TIMER_JOY);
        healthTimer.SetData(data, TimerType.TIMER_HEALTH);
    }
}
