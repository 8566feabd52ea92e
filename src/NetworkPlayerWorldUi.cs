/*
 * Drives the name, level and chat bubble shown above a network player. Init stores the player's
 * view id. While enabled, the component listens to the chat controller and shows only messages
 * whose view id matches, in the child ChatMessageOverPlayer.
 */
using Assets.Scripts.Networking;
using UnityEngine;
using UnityEngine.UI;
using Velnotia;

public class NetworkPlayerWorldUi : Photon.PunBehaviour
{
    [SerializeField] private Text _playerNameLabel;
    [SerializeField] private Text _levelLabel;
    
    private ChatMessageOverPlayer _playerMessage;
    private int _viewId;
    private PhotonView _photonView;

    private void Awake()
    {
        _playerMessage = GetComponentInChildren<ChatMessageOverPlayer>();
    }

    private void OnEnable()
    {
        // When ChatController.I is absent, no chat is shown, and a controller that appears later
        // is only picked up on the next enable.
        if (ChatController.I != null)
        {
            ChatController.I.OnMessageReceived += MessageReceived;
        }
    }

    private void OnDisable()
    {
        if (ChatController.I != null)
        {
            ChatController.I.OnMessageReceived -= MessageReceived;
        }
    }

    public void Init(int viewId)
    {
        _viewId = viewId;
    }

    private void MessageReceived(ChatMessage msg)
    {
        if (_viewId == msg.ViewId)
        {
            _playerMessage.ShowChatMessage(msg.Message);
        }
    }

    public void SetName(string playerName)
    {
        _playerNameLabel.text = playerName;
    }
    
    public void SetLevel(int lvl)
    {
        _levelLabel.text = lvl.ToString();
    }
}
