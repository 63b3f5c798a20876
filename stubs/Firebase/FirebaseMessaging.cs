// Stand-in for Firebase Cloud Messaging (Firebase.Messaging), not available here: a locally made token is handed to each TokenReceived handler as it is added.
using System;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string From;
        public byte[] RawData;
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }

        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }
    }

    public static class FirebaseMessaging
    {
        static readonly string _token = Guid.NewGuid().ToString("N");

        // Like the SDK once the device has a token, a new handler hears it at once.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { value(null, new TokenReceivedEventArgs(_token)); }
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
