/*
 * Settings tab. At Start the sliders load music, sound and turn sensitivity from RpgData, and the
 * write-only Set properties push slider values back. Quality selection takes two steps:
 * SetQualityLevel records the choice in lazyQuality, reports it and opens the restart window if it
 * differs from the current level. SetSelectedQualityLevel later commits it to RpgData.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnotia;

public class SettingsWindowTabController : MonoBehaviour
{

	public Slider musicSlider;

	public Slider soundSlider;

	public Slider sensitivitySlider;

	public GameObject restartWindow;


	private void Start()
	{
		musicSlider.value = RpgData.MusicLevel;
		soundSlider.value = RpgData.SoundLevel;
		sensitivitySlider.value = RpgData.TurnSensitivity;
	}

	public float SetMusic
	{
		set
		{
			RpgData.MusicLevel = value;
		}
	}
	public float SetSound
	{
		set
		{
			RpgData.SoundLevel = value;
		}
	}
	public float SetSensitivity
	{
		set
		{
			RpgData.TurnSensitivity = value;
		}
	}

    public QualityController.LevelOfQuality lazyQuality { get; private set; }

    public void SetSelectedQualityLevel()
    {
        RpgData.QualityLevel = lazyQuality;
    }

    public void SetQualityLevel(int value)
    {
        // Only values 0, 1 and 2 reach analytics; any other value is still stored in lazyQuality.
        lazyQuality = (QualityController.LevelOfQuality)value;

        SendQualityAnalytics(value);

        if (lazyQuality != RpgData.QualityLevel)
            restartWindow.SetActive(true);
    }

    private void SendQualityAnalytics(int value)
    {
        switch (value)
        {
            case 0:
                AnalyticsController.LowQualityChosen();
                break;
            case 1:
                AnalyticsController.MediumQualityChosen();
                break;
            case 2:
                AnalyticsController.HighQualityChosen();
                break;
        }
    }
}
