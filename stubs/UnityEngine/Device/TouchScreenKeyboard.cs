// Stands in for UnityEngine.TouchScreenKeyboard (on-screen keyboard): holds its text and stays open.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default = 0 }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled }

        public static bool hideInput { get; set; }

        public string text { get; set; }
        public bool active { get; set; }
        public Status status { get; private set; }
        public bool done { get { return status == Status.Done || status == Status.Canceled; } }
        public bool wasCanceled { get { return status == Status.Canceled; } }

        private TouchScreenKeyboard(string text)
        {
            this.text = text;
            active = true;
            status = Status.Visible;
        }

        public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard(text); }
        /// <summary>
        /// The keyboard type and flags are ignored here; Unity opens a keyboard set up by them.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            return new TouchScreenKeyboard(text);
        }
    }
}
