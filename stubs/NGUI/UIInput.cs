// Stand-in for NGUI (UIInput): a text field. It holds its value (validated character by character),
// shows it on its label (the default text when empty and not selected), inserts typed text at the
// caret, and on Submit runs onSubmit; a change runs onChange.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }
    public enum OnReturnKey { Default, Submit, NewLine }

    /// <summary>The keyboard kinds, as the touch screen keyboard's own.</summary>
    public static class KeyboardType
    {
        public const TouchScreenKeyboardType Default = TouchScreenKeyboardType.Default;
        public const TouchScreenKeyboardType ASCIICapable = TouchScreenKeyboardType.ASCIICapable;
        public const TouchScreenKeyboardType NumbersAndPunctuation = TouchScreenKeyboardType.NumbersAndPunctuation;
        public const TouchScreenKeyboardType URL = TouchScreenKeyboardType.URL;
        public const TouchScreenKeyboardType NumberPad = TouchScreenKeyboardType.NumberPad;
        public const TouchScreenKeyboardType PhonePad = TouchScreenKeyboardType.PhonePad;
        public const TouchScreenKeyboardType NamePhonePad = TouchScreenKeyboardType.NamePhonePad;
        public const TouchScreenKeyboardType EmailAddress = TouchScreenKeyboardType.EmailAddress;
    }

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    public TouchScreenKeyboardType keyboardType = KeyboardType.Default;
    public bool hideInput = false;
    public bool selectAllTextOnFocus = true;
    public Validation validation = Validation.None;
    public int characterLimit = 0;
    public Color activeTextColor = Color.white;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";
    [System.NonSerialized] protected string mDefaultText = "";
    [System.NonSerialized] protected Color mDefaultColor = Color.white;
    [System.NonSerialized] protected bool mDoInit = true;
    [System.NonSerialized] protected UITexture mCaret;
    [System.NonSerialized] protected int mSelectionStart = 0;
    [System.NonSerialized] protected int mSelectionEnd = 0;
    [System.NonSerialized] protected float mNextBlink = 0f;
    [System.NonSerialized] protected float mLastAlpha = 0f;
    [System.NonSerialized] protected string mCached = "";
    [System.NonSerialized] protected int mSelectMe = -1;

    protected static int mDrawStart = 0;
    protected static string mLastIME = "";
    protected static TouchScreenKeyboard mKeyboard;

    /// <summary>The text shown while the field is empty and not selected.</summary>
    public string defaultText
    {
        get
        {
            if (mDoInit) Init();
            return mDefaultText;
        }
        set
        {
            if (mDoInit) Init();
            mDefaultText = value;
            UpdateLabel();
        }
    }

    /// <summary>Hidden input only when asked for, on a single-line field that is not a password.</summary>
    public bool inputShouldBeHidden
    {
        get { return hideInput && label != null && !label.multiLine && inputType != InputType.Password; }
    }

    public string value
    {
        get
        {
            if (mDoInit) Init();
            return mValue;
        }
        set
        {
            if (mDoInit) Init();
            mDrawStart = 0;
            value = Validate(value);
            if (mValue != value)
            {
                mValue = value;
                if (isSelected)
                {
                    mSelectionStart = value.Length;
                    mSelectionEnd = mSelectionStart;
                }
                UpdateLabel();
                ExecuteOnChange();
            }
        }
    }

    /// <summary>Whether this field has the focus (is UICamera's selected object).</summary>
    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value) { if (isSelected) UICamera.selectedObject = null; }
            else UICamera.selectedObject = gameObject;
        }
    }

    /// <summary>Takes the label's text and colour as the default text and colour, once.</summary>
    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
            mDefaultColor = label.color;
            if (!string.IsNullOrEmpty(mValue)) UpdateLabel();
        }
    }

    /// <summary>The text with each character checked by the validation, cut at characterLimit.</summary>
    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val)) return "";
        var sb = new StringBuilder(val.Length);
        foreach (char c in val)
        {
            if (characterLimit > 0 && sb.Length >= characterLimit) break;
            char ch = Validate(sb.ToString(), sb.Length, c);
            if (ch != 0) sb.Append(ch);
        }
        return sb.ToString();
    }

    /// <summary>The character allowed at the position (0 when refused).</summary>
    protected char Validate(string text, int pos, char ch)
    {
        switch (validation)
        {
            case Validation.None:
                return ch;
            case Validation.Integer:
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                return (char)0;
            case Validation.Float:
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                if (ch == '.' && !text.Contains(".")) return ch;
                return (char)0;
            case Validation.Alphanumeric:
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                return (char)0;
            case Validation.Username:
                if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
                if ((ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                return (char)0;
            case Validation.Name:
                if (char.IsLetter(ch)) return (pos == 0 || text[pos - 1] == ' ') ? char.ToUpperInvariant(ch) : ch;
                if (ch == ' ' && pos > 0 && text[pos - 1] != ' ') return ch;
                if (ch == '\'' && pos > 0) return ch;
                return (char)0;
        }
        return ch;
    }

    /// <summary>Shows the value on the label: the default text and colour when empty and not selected,
    /// bullets for a password, the IME composition after the value while selected.</summary>
    protected void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        bool selected = isSelected;
        string ime = selected && mLastIME != null ? mLastIME : "";
        if (string.IsNullOrEmpty(mValue) && string.IsNullOrEmpty(ime) && !selected)
        {
            label.text = mDefaultText;
            label.color = mDefaultColor;
        }
        else
        {
            string text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
            label.text = text + ime;
            if (selected) label.color = activeTextColor;
        }
        mLastAlpha = label.finalAlpha;
    }

    /// <summary>Inserts the text at the caret, replacing the selected range; each character is validated.</summary>
    protected virtual void Insert(string text)
    {
        if (mDoInit) Init();
        int start = Mathf.Clamp(Mathf.Min(mSelectionStart, mSelectionEnd), 0, mValue.Length);
        int end = Mathf.Clamp(Mathf.Max(mSelectionStart, mSelectionEnd), 0, mValue.Length);
        var sb = new StringBuilder(mValue.Substring(0, start));
        if (!string.IsNullOrEmpty(text))
        {
            foreach (char c in text)
            {
                if (characterLimit > 0 && sb.Length + mValue.Length - end >= characterLimit) break;
                char ch = Validate(sb.ToString(), sb.Length, c);
                if (ch != 0) sb.Append(ch);
            }
        }
        mSelectionStart = sb.Length;
        mSelectionEnd = mSelectionStart;
        sb.Append(mValue.Substring(end));
        mValue = sb.ToString();
        UpdateLabel();
        ExecuteOnChange();
    }

    /// <summary>Deletes the selected range, or the character before the caret.</summary>
    protected void DoBackspace()
    {
        if (string.IsNullOrEmpty(mValue)) return;
        if (mSelectionStart == mSelectionEnd)
        {
            if (mSelectionStart < 1) return;
            --mSelectionEnd;
        }
        Insert("");
    }

    /// <summary>Ends editing with the current value: runs onSubmit with UIInput.current set to this field.</summary>
    public void Submit()
    {
        if (!NGUITools.GetActive(gameObject)) return;
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onSubmit);
            current = null;
        }
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    /// <summary>Focus gained or lost (sent by UICamera when the selection changes).</summary>
    protected virtual void OnSelect(bool isSelected)
    {
        if (mDoInit) Init();
        if (isSelected)
        {
            selection = this;
            mSelectMe = Time.frameCount;
            mSelectionEnd = string.IsNullOrEmpty(mValue) ? 0 : mValue.Length;
            mSelectionStart = selectAllTextOnFocus ? 0 : mSelectionEnd;
        }
        else if (selection == this)
        {
            selection = null;
            mSelectMe = -1;
            mKeyboard = null;
        }
        UpdateLabel();
    }

    protected virtual void Update()
    {
        if (isSelected && mDoInit) Init();
    }
}
