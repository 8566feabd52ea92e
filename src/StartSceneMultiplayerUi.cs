/*
 * Shows matchmaking progress in a popup. Each Show method sets a localized term on one label, and
 * ShowConnecting also opens the window. Only the two failure messages reveal the close button,
 * which starts hidden along with the window.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class StartSceneMultiplayerUi : MonoBehaviour
{
	[SerializeField] private GameObject _window;
	[SerializeField] private Localize _msgLabel;
	[SerializeField] private Button _closeBtn;

	private void Awake ()
	{
		// Both start hidden, so nothing shows until Connect calls ShowConnecting.
		_window.SetActive(false);
        _closeBtn.gameObject.SetActive(false);
	}
	
	public void ShowConnecting()
	{
		_window.SetActive(true);
		_msgLabel.SetTerm("MultConnectingKey", null);
	}

    public void ShowCantConnect()
    {
        _msgLabel.SetTerm("MultCantConnectKey", null);
        _closeBtn.gameObject.SetActive(true);
    }

    public void ShowFindingfRoom()
	{
		_msgLabel.SetTerm("MultFindingRoomKey", null);
	}
	
	public void ShowCreatingRoom()
	{
		_msgLabel.SetTerm("MultNoRandomRoomKey", null);
	}

    public void ShowCCULimit()
    {
        _msgLabel.SetTerm("MultServerOverloadKey", null);
        _closeBtn.gameObject.SetActive(true);
    }

    public void RetryJoin()
	{
		_msgLabel.SetTerm("MultFailedRoomJoinKey", null);
	}
	
	public void ShowroomFound()
	{
		_msgLabel.SetTerm("MultJoinedRoomKey", null);
	}
}
