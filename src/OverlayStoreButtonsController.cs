/*
 * Shows at most one overlay from the array at a time. It raises OnEnabled or OnDisabled whenever
 * this component is enabled or disabled.
 */
using UnityEngine;

public class OverlayStoreButtonsController : MonoBehaviour {
    public GameObject[] overlays;
    public System.Action OnEnabled;
    public System.Action OnDisabled;

    public GameObject CurrentObject { get; private set; }

	/// <summary>
	/// With three overlays, index 1 activates only overlays[1], deactivates the rest and stores
	/// overlays[1] in CurrentObject. An index at or past the end logs an error, deactivates every
	/// overlay and sets CurrentObject to null. Null entries are skipped by the loop.
	/// </summary>
	public void SetActiveOverlay(int index)
	{
        if (overlays.Length <= index) {
            Debug.LogError ("Current index: " + index + " is greater than array lenght");
			CurrentObject = null;
        }

        for (var i = 0; i < overlays.Length; i++) {
            if (overlays[i] != null) {
                overlays[i].SetActive (i == index);
            }
        }

        if (index < overlays.Length)
            CurrentObject = overlays [index];
	}

    void OnEnable () {
        if (OnEnabled != null)
            OnEnabled ();
    }

    void OnDisable () {
        if (OnDisabled != null)
            OnDisabled ();
    }

}
