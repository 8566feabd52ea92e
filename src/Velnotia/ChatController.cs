/*
 * Runs the multiplayer chat. It connects to Photon Chat, subscribes to a channel named after the
 * current Photon room, and shows its messages in a scrolling window or, while that window is
 * hidden, in a preview list with an unread counter. Outgoing text is trimmed, cut to 140
 * characters, passed through the BWF bad-word filter and published as "viewId:message". Incoming
 * text is parsed by ChatMessage.FromRaw, filtered again, and shown as the local player's when the
 * view id matches. Message rows come from fixed pools built in Awake, and ChatClient.Service must
 * be pumped every frame for any callback to arrive.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Networking;
using Crosstales.BWF;
using Crosstales.BWF.Model;
using ExitGames.Client.Photon.Chat;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityLogger;
using DebugLevel = ExitGames.Client.Photon.DebugLevel;

namespace Velnotia
{
    /// <summary>
    /// Extension helpers on ScrollRect, where normalizedPosition (0, 1) is the top and (0, 0) the
    /// bottom.
    /// </summary>
    public static class ScrollRectExtensions
    {
        public static void ScrollToTop(this ScrollRect scrollRect)
        {
            scrollRect.normalizedPosition = new Vector2(0, 1);
        }

        public static void ScrollToBottom(this ScrollRect scrollRect)
        {
            scrollRect.normalizedPosition = new Vector2(0, 0);
        }
    }

    public class ChatController : MonoBehaviour, IChatClientListener
    {
        #region LOG

        /// <summary>
        /// Arrow tints, parsed in Awake from the same hex values used for nickname markup in
        /// AddRemoteMessage.
        /// </summary>
        private static Color YouArrowColor;
        private static Color OtherArrowColor;
        private static readonly ILog Log = LogManager.GetLogger("ChatController");

        #endregion

        public static ChatController I;

        public System.Action<ChatMessage> OnMessageReceived;

        public RectTransform chatWindowContent;
        public RectTransform previewContent;
        public GameObject msgPrefab;
        public GameObject previewMsgPrefab;
        public InputField input;
        public GameObject previewWindow;


        [SerializeField] private GameObject _msgCounter;
        [SerializeField] private Scrollbar _scroll;

        /// <summary>
        /// Row pools in which Last holds the oldest row; each new line takes it and moves it to
        /// First.
        /// </summary>
        private readonly LinkedList<RectTransform> _messages = new LinkedList<RectTransform>();
        private readonly LinkedList<Text> _chatPreviewMessages = new LinkedList<Text>();


        private TMPro.TextMeshProUGUI _counterLabel;
        private Animator _animator;

        /// <summary>
        /// Pool sizes cap the history, so the 26th message overwrites the row of the 1st.
        /// MaxPreviewMessages also sets how many past messages Subscribe requests.
        /// </summary>
        private const int MaxMessages = 25;
        private const int MaxMessageLength = 140;
        private const int MaxPreviewMessages = 10;


        private bool _isVisible;
        private bool _connected;
        private int _unreadMessages;
        private ChatClient _chat;
        private const string AppVersion = "1.0";

        static ChatController()
        {
            Log.Info("Log disabled");
            LogManager.Disable("ChatController");
        }

        private void Awake()
        {
            if (!LoadingSceneController.IsMultiplayerScene)
            {
                Log.Info("Destroying. not multiplayer");
                Destroy(gameObject);
                return;
            }

            I = this;

            _animator = GetComponent<Animator>();
            _counterLabel = _msgCounter.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            if (_counterLabel == null)
            {
                Log.Err("Label not found");
            }

            // Pooled rows stay unparented until AddLocalMessage first moves them under a content
            // transform.
            for (var i = 0; i < MaxMessages; i++)
            {
                var chatMsgObject = Instantiate(msgPrefab);
                var rectTransform = chatMsgObject.GetComponent<RectTransform>();
                _messages.AddFirst(rectTransform);
            }

            for (var i = 0; i < MaxPreviewMessages; i++)
            {
                var chatMsgObject = Instantiate(previewMsgPrefab);
                var msg = chatMsgObject.GetComponent<Text>();
                _chatPreviewMessages.AddFirst(msg);
            }

            ParseColors();
        }

        private void ParseColors()
        {
            if (!ColorUtility.TryParseHtmlString("#78ff0c", out YouArrowColor))
            {
                Log.Err("Failed to parse color");
            }

            if (!ColorUtility.TryParseHtmlString("#fbc904", out OtherArrowColor))
            {
                Log.Err("Failed to parse color");
            }
        }
        
        

        private void Start()
        {
            _chat = new ChatClient(this);

            Connect();
            HideMessageCounter();
        }

        /// <summary>
        /// Logs in with the chat app id from the Photon server settings and the player's name as
        /// the user id. A true result only means the attempt started; OnConnected or OnDisconnected
        /// reports the outcome.
        /// </summary>
        private void Connect()
        {
            var isSuccess = _chat.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, AppVersion,
                new AuthenticationValues(RpgData.PlayerName));

            if (!isSuccess)
            {
                Log.Err("Failed to connect");
            }
        }

        /// <summary>
        /// Service dispatches incoming data to the IChatClientListener callbacks below, so they all
        /// run here in Update.
        /// </summary>
        private void Update()
        {
            if (_chat != null)
            {
                _chat.Service();
            }
        }

        private void OnDestroy()
        {
            if (_chat != null)
            {
                _chat.Disconnect();
            }
        }

        /// <summary>
        /// Opening hides the badge and the preview. Closing resets the count to 0 and shows the
        /// preview, so the badge reflects only messages received while closed.
        /// </summary>
        public void ToggleVisibility()
        {
            _isVisible = !_isVisible;

            if (_isVisible)
            {
                Show();
                HideMessageCounter();
                previewWindow.gameObject.SetActive(false);
            }
            else
            {
                Hide();
                _unreadMessages = 0;
                previewWindow.gameObject.SetActive(true);
            }
        }

        private void Show()
        {
            _animator.SetTrigger("Show");
            // The family bar is hidden while the chat window is open and shown again in Hide.
            FamilyBarUIController.Instance.gameObject.SetActive(false);
            ScrollToBottom();
        }

        private void Hide()
        {
            _animator.SetTrigger("Hide");
            FamilyBarUIController.Instance.gameObject.SetActive(true);
        }

        private void ShowMessageCounter()
        {
            _msgCounter.SetActive(true);
        }

        private void HideMessageCounter()
        {
            _msgCounter.SetActive(false);
        }

        /// <summary>
        /// For example, "  hi  " is sent as "hi", and a 200-character entry is cut to its first 140
        /// before filtering. The input is cleared before the empty check, but not when
        /// disconnected.
        /// </summary>
        public void SendMessageBtn()
        {
            if (!_connected)
            {
                Log.Info("Cant' send message when not connected");
                return;
            }

            var message = input.text;
            message = message.Trim();

            input.text = string.Empty;

            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            if (message.Length > MaxMessageLength)
            {
                message = message.Substring(0, MaxMessageLength);
            }

            message = BWFManager.ReplaceAll(message, ManagerMask.BadWord);
            // The view id prefix lets every receiver, this client included, tell whether a line
            // came from the local player.
            var viewId = RpgPlayerController.Instance.photonView.viewID;

            // Nothing is shown locally here; the line appears when the channel delivers it back
            // through OnGetMessages.
            _chat.PublishMessage(PhotonNetwork.room.Name, viewId + ":" + message);
        }

        private void AddRemoteMessage(string user, string rawMessage)
        {
            var message = ChatMessage.FromRaw(user, rawMessage);
            message.Message = BWFManager.ReplaceAll(message.Message, ManagerMask.BadWord);

            var color = OtherArrowColor;
            string nickName;
            // The local player's own lines use the localized "You" label and the YouArrowColor
            // tint, and they scroll the window to the bottom.
            if (message.ViewId == RpgPlayerController.Instance.photonView.viewID)
            {
                nickName = LocalizationManager.GetTermTranslation("ChatYouKey");
                nickName = AddColor(nickName, "78ff0c");
                color = YouArrowColor;
                ScrollToBottom();
            }
            else
            {
                nickName = AddColor(message.Nickname, "fbc904");
            }

            AddLocalMessage(nickName, message.Message, color);

            OnMessageReceived.TryInvoke(message);
        }

        /// <summary>
        /// For example, AddColor("abc", "fbc904") returns "&lt;color=#fbc904&gt;abc&lt;/color&gt;".
        /// </summary>
        private string AddColor(string message, string hexColor)
        {
            return string.Format("<color=#{1}>{0}</color>", message, hexColor);
        }

        private void AddLocalMessage(string nickName, string message, Color arrowColor)
        {
            if (!_isVisible)
            {
                AddPreviewMessage(nickName, message);
            }

            var messageHolder = _messages.Last.Value;
            _messages.RemoveLast();
            _messages.AddFirst(messageHolder);

            // Clearing the parent first makes SetParent append the row as the last child even when
            // it is already under chatWindowContent, so the newest line comes last. The scale is
            // reset because SetParent keeps the world transform.
            messageHolder.parent = null;
            messageHolder.SetParent(chatWindowContent);
            messageHolder.transform.localScale = Vector3.one;

            var chatMessage = messageHolder.GetComponent<ChatMsg>();
            chatMessage.authorName.text = nickName;
            chatMessage.msgText.text = message;
            chatMessage.icon.color = arrowColor;

            UpdateMessageCounter();
        }

        private void AddPreviewMessage(string nickName, string message)
        {
            var messageHolder = _chatPreviewMessages.Last.Value;
            _chatPreviewMessages.RemoveLast();
            _chatPreviewMessages.AddFirst(messageHolder);

            messageHolder.rectTransform.parent = null;
            messageHolder.rectTransform.SetParent(previewContent);
            messageHolder.transform.localScale = Vector3.one;
            messageHolder.text = string.Format("<color=red>{0}</color>: {1}", nickName, message);
            messageHolder.GetComponent<CanvasRendererFadeOut>().ResetFade();
        }

        public void SystemMessage(string text)
        {
            AddLocalMessage("System", text, Color.white);
        }

        private void UpdateMessageCounter()
        {
            // Counts only while closed, so three lines arriving then show "3".
            if (_isVisible) return;
            ShowMessageCounter();
            _unreadMessages++;
            _counterLabel.text = _unreadMessages.ToString();
        }

        private void ScrollToBottom()
        {
            _scroll.value = 0f;
        }

        /// <summary>
        /// Photon debug output is also shown in the window as red lines labeled with the debug
        /// level.
        /// </summary>
        public void DebugReturn(DebugLevel level, string message)
        {
            Log.InfoF("Debug: {0} - {1}", level, message);
            AddLocalMessage(level.ToString(), message, Color.red);
        }

        public void OnConnected()
        {
            _connected = true;
            Log.InfoF("Connected");
            SystemMessage(LocalizationManager.GetTermTranslation("ChatConnectedKey"));

            var roomName = PhotonNetwork.room.Name;
            // Joins the current room's channel and asks for its last 10 messages, so recent
            // history appears on connect.
            _chat.Subscribe(new string[] {roomName}, MaxPreviewMessages);
        }

        public void OnDisconnected()
        {
            _connected = false;
            Log.Info("Disconnected");

            SystemMessage(LocalizationManager.GetTermTranslation("ChatDisconnectedKey"));

            // Reconnects at once, but only while still in a Photon room.
            if (PhotonNetwork.inRoom)
            {
                Connect();
            }
        }

        public void OnChatStateChange(ChatState state)
        {
        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            // Lines from any other channel are dropped. Senders and messages are parallel arrays,
            // and each message is cast to string.
            if (channelName == PhotonNetwork.room.Name)
            {
                for (var i = 0; i < senders.Length; i++)
                {
                    AddRemoteMessage(senders[i], (string) messages[i]);
                }
            }
        }

        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            Log.InfoF("Private message: from {0} - {1}", sender, message);
        }

        public void OnSubscribed(string[] channels, bool[] results)
        {
            Log.InfoF("Subscribed to: {0}", channels[0]);
        }

        public void OnUnsubscribed(string[] channels)
        {
            Log.InfoF("Unsubscribed from: {0}", channels[0]);
        }

        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            Log.InfoF("Status update: {0} - {1}", user, status);
        }
    }
}
