/*
 * Sets the target frame rate to 60 in Awake. At Start it applies RpgData's saved quality by
 * mapping LOW, MID and HIGH to quality indices 0, 1 and 2; any other value only logs an error.
 */
using UnityEngine;

public class QualityController : MonoBehaviour {

    #region PublicFields    
    
	public enum LevelOfQuality{
		LOW = 0,
		MID = 1,
		HIGH = 2
	}
	#endregion

	void Awake () {
        Application.targetFrameRate = 60;
	}

	void Start () {

		ChooseQuality(RpgData.QualityLevel);
	}
	
	private void ChooseQuality(LevelOfQuality levelOfQuality){
		switch (levelOfQuality){
			case LevelOfQuality.LOW:
				QualitySettings.SetQualityLevel(0);
				break;
			case LevelOfQuality.MID:
				QualitySettings.SetQualityLevel(1);
				break;
			case LevelOfQuality.HIGH:
				QualitySettings.SetQualityLevel(2);
				break;
			default:
				Debug.LogError("No such LeveOfQuality");
				break;
		}
	}
}
