// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): ChatClient with an in-process, one-machine
// chat server. Connecting succeeds; a published message is delivered to every subscriber of its channel,
// and each client hears its answers on its next Service().
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }

    public class AuthenticationValues
    {
        public string UserId;

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    /// <summary>
    /// Private messages and status updates are not offered here, so OnPrivateMessage and
    /// OnStatusUpdate are never called; Photon Chat's client sends them with SendPrivateMessage and
    /// SetOnlineStatus.
    /// </summary>
    public class ChatClient
    {
        private class Channel
        {
            public readonly List<ChatClient> Subscribers = new List<ChatClient>();
            public readonly List<KeyValuePair<string, object>> History = new List<KeyValuePair<string, object>>();
        }

        // Server side: the channels of the one chat server.
        private static readonly Dictionary<string, Channel> Channels = new Dictionary<string, Channel>();

        private readonly IChatClientListener _listener;
        private readonly Queue<Action> _incoming = new Queue<Action>();
        private ChatState _state = ChatState.Uninitialized;
        private string _userId;

        public ChatClient(IChatClientListener listener)
        {
            _listener = listener;
        }

        internal static void ResetServer()
        {
            Channels.Clear();
        }

        /// <summary>
        /// appId and appVersion are ignored, and once started a connection cannot fail, because no
        /// server is contacted; the real client authenticates with the Photon Chat service under
        /// the application id.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (_state != ChatState.Uninitialized && _state != ChatState.Disconnected) return false;
            _state = ChatState.ConnectingToFrontEnd;
            _userId = authValues != null && authValues.UserId != null ? authValues.UserId : Guid.NewGuid().ToString();
            _incoming.Enqueue(() =>
            {
                _state = ChatState.ConnectedToFrontEnd;
                _listener.OnChatStateChange(_state);
                _listener.OnConnected();
            });
            return true;
        }

        /// <summary>Delivers what the server sent since the last call.</summary>
        public void Service()
        {
            for (var n = _incoming.Count; n > 0; n--) _incoming.Dequeue()();
        }

        public void Disconnect()
        {
            if (_state == ChatState.Uninitialized || _state == ChatState.Disconnected) return;
            foreach (var channel in Channels.Values) channel.Subscribers.Remove(this);
            _state = ChatState.Disconnecting;
            _incoming.Enqueue(() =>
            {
                _state = ChatState.Disconnected;
                _listener.OnChatStateChange(_state);
                _listener.OnDisconnected();
            });
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (_state != ChatState.ConnectedToFrontEnd) return false;
            var results = new bool[channels.Length];
            // Each result is always true here, whatever the channel; in Photon Chat the subscribe
            // results come from its server.
            for (var i = 0; i < channels.Length; i++)
            {
                var channel = Get(channels[i]);
                if (!channel.Subscribers.Contains(this)) channel.Subscribers.Add(this);
                results[i] = true;
            }
            _incoming.Enqueue(() => _listener.OnSubscribed(channels, results));
            foreach (var name in channels)
            {
                var history = Channels[name].History;
                var past = history.Skip(messagesFromHistory < 0 ? 0 : Math.Max(0, history.Count - messagesFromHistory)).ToArray();
                if (past.Length == 0) continue;
                _incoming.Enqueue(() => _listener.OnGetMessages(name, past.Select(p => p.Key).ToArray(), past.Select(p => p.Value).ToArray()));
            }
            return true;
        }

        public bool PublishMessage(string channelName, object message)
        {
            if (_state != ChatState.ConnectedToFrontEnd) return false;
            var channel = Get(channelName);
            channel.History.Add(new KeyValuePair<string, object>(_userId, message));
            var sender = _userId;
            foreach (var client in channel.Subscribers)
            {
                var listener = client._listener;
                client._incoming.Enqueue(() => listener.OnGetMessages(channelName, new[] { sender }, new[] { message }));
            }
            return true;
        }

        private static Channel Get(string name)
        {
            Channel channel;
            if (!Channels.TryGetValue(name, out channel)) Channels[name] = channel = new Channel();
            return channel;
        }
    }
}
