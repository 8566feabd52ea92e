using System;

namespace Assets.Scripts.Networking {

    /// <summary>
    /// One chat line, parsed from the raw text "viewId:message", e.g. "1:Hello everyone".
    /// </summary>
    public class ChatMessage {
        public int ViewId { get; private set; }
        public string Nickname { get; set; }
        public string Message { get; set; }

      
        /// <summary>
        /// Splits at the first colon only, so "12:see: here" gives ViewId 12 and Message "see:
        /// here". With no colon, IndexOf returns -1 and Substring throws.
        /// </summary>
        public static ChatMessage FromRaw(string user, string message) {
            int colon = message.IndexOf(':');
            ChatMessage chatMessage = new ChatMessage();
            chatMessage.ViewId = Int32.Parse(message.Substring(0, colon));
            chatMessage.Nickname = user;
            chatMessage.Message = message.Substring(colon + 1);
            return chatMessage;
        }
    }
}
