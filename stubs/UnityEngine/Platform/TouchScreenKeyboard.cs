// Stand-in for UnityEngine.TouchScreenKeyboard: an on-screen keyboard whose text the stand-in's caller types and closes.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7
    }

    public class TouchScreenKeyboard
    {
        public enum Status
        {
            Visible = 0,
            Done = 1,
            Canceled = 2,
            LostFocus = 3
        }

        private TouchScreenKeyboard(string text)
        {
            this.text = text ?? string.Empty;
            status = Status.Visible;
        }

        public static bool isSupported { get { return true; } }
        public static TouchScreenKeyboard Current { get; private set; }

        public string text { get; set; }
        public Status status { get; private set; }
        public bool done { get { return status == Status.Done; } }
        public int characterLimit { get; set; }

        public bool active
        {
            get { return status == Status.Visible; }
            set
            {
                if (value) status = Status.Visible;
                else if (status == Status.Visible) status = Status.Done;
            }
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
            bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0)
        {
            if (Current != null && Current.active) Current.status = Status.LostFocus;
            Current = new TouchScreenKeyboard(text);
            Current.characterLimit = characterLimit;
            return Current;
        }

        public void Cancel() { status = Status.Canceled; }
    }
}
