/*
 * Extends the NGUI UIInput text field with a per-type length cap, counted with
 * UnicodeText.GetLength, and with submit and change callbacks bound by method name to other
 * MonoBehaviours. Update takes over the base input loop. On mobile it opens a touch keyboard and,
 * on each change, reconciles the keyboard's full text with the stored value through
 * InsertWhenMobileInputView. On other platforms it feeds typed characters and IME composition into
 * Insert. Every edit path ends in OnChange, which refreshes the cached currentValueLength that
 * RemainInputLength and later cap checks depend on.
 */
using System;
using UnityEngine;
using Jalvezo.Utils;
using System.Text;

namespace Jalvezo.Common
{
    public class PwUIInput : UIInput
    {

        /// <summary>
        /// Zero means unlimited: Insert, SetText and AddText skip the cap when it is 0, and
        /// OnChange then reports 0 remaining.
        /// </summary>
        [HideInInspector, SerializeField]
        protected int maxLength = 0;

        /// <summary>
        /// Each member selects a preset of length cap, validation mode and keyboard type in the
        /// ValueType setter.
        /// </summary>
        public enum InputValueType
        {
            None = 0,
            ID,
            UserName,
            Comment,
            ChatComment
        }

        /// <summary>
        /// Caps in UnicodeText.GetLength units. For example, an ID field takes at most 9 digits and
        /// a chat comment at most 60 characters.
        /// </summary>
        static protected readonly int ValidateLengthId = 9;
        static protected readonly int ValidateUserName = 10;
        static protected readonly int ValidateLengthComment = 20;
        static protected readonly int ValidateLengthChatCommnet = 60;

        [SerializeField, HideInInspector]
        protected InputValueType valueType;

        public InputValueType ValueType
        {
            get {
               return valueType;
            }
            set {
                // The preset is applied only when the type actually changes, so assigning the
                // current type again does not restore hand-edited settings. Every branch also
                // writes label.multiLine, so label must already be assigned.
                if(valueType != value)
                {
                    valueType = value;
                    switch (valueType)
                    {
                        case InputValueType.None:
                            maxLength = 0;
                            validation = Validation.None;
                            keyboardType = KeyboardType.Default;
                            label.multiLine = true;
                            break;
                        case InputValueType.ID:
                            maxLength = ValidateLengthId;
                            validation = Validation.Integer;
                            keyboardType = KeyboardType.NumberPad;
                            label.multiLine = true;
                            break;
                        case InputValueType.UserName:
                            maxLength = ValidateUserName;
                            validation = Validation.None;
                            keyboardType = KeyboardType.Default;
                            label.multiLine = true;
                            break;
                        case InputValueType.Comment:
                            maxLength = ValidateLengthComment;
                            validation = Validation.None;
                            keyboardType = KeyboardType.Default;
                            label.multiLine = true;
                            break;

                        case InputValueType.ChatComment:
                            maxLength = ValidateLengthChatCommnet;
                            validation = Validation.None;
                            keyboardType = KeyboardType.Default;
                            label.multiLine = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts as Color.clear. It only reaches the label once FontColor is assigned.
        /// </summary>
        protected Color fontColor = Color.clear;

        public Color FontColor
        {
            get
            {
                return fontColor;
            }
            set
            {
                if(fontColor != value)
                {
                    fontColor = value;
                    // Sets the idle and the focused text color together, so the label keeps one
                    // color whether or not it is selected.
                    mDefaultColor = fontColor;
                    activeTextColor = fontColor;
                }
            }
        }

        [HideInInspector, SerializeField]
        protected string submitEventName = string.Empty;

        private Action<string> submitEvent;

        public string SubmitEventName
        {
            get
            {
                return submitEventName;
            }
            set
            {
                if (submitEventName != value)
                {
                    submitEventName = value;

                    // Outside play mode only the name is stored. Awake builds the delegate from
                    // the serialized name when play starts.
                    if (Application.isPlaying == false) return;

                    if (!string.IsNullOrEmpty(submitEventName) && target != null)
                    {
                        // Binds the named instance method on target, which must match
                        // Action<string>. An empty name or a null target leaves any previously
                        // bound delegate in place.
                        submitEvent = Delegate.CreateDelegate(typeof(Action<string>), target, submitEventName) as Action<string>;
                    }
                }
            }
        }

        [SerializeField, HideInInspector]
        private MonoBehaviour target;

        public MonoBehaviour Target
        {
            get
            {
                return target;
            }
            set
            {
                if (target != value)
                {
                    target = value;
                    // Clears the name because it referred to a method on the old target. The field
                    // is written directly, so no delegate rebuild runs here.
                    submitEventName = string.Empty;
                }
            }
        }

        [HideInInspector, SerializeField]
        protected string changeEventName = string.Empty;

        private Action<string, int> changeEvent;

        public string ChangeEventName
        {
            get
            {
                return changeEventName;
            }
            set
            {
                if (changeEventName != value)
                {
                    changeEventName = value;

                    if (Application.isPlaying == false) return;

                    if (!string.IsNullOrEmpty(changeEventName) && changeTarget != null)
                    {
                        // The bound method receives the current text and the remaining length,
                        // which is 0 when there is no cap.
                        changeEvent = Delegate.CreateDelegate(typeof(Action<string, int>), changeTarget, changeEventName) as Action<string,int>;
                    }
                }
            }
        }

        [SerializeField, HideInInspector]
        private MonoBehaviour changeTarget;

        public MonoBehaviour ChangeTarget
        {
            get
            {
                return changeTarget;
            }
            set
            {
                if (changeTarget != value)
                {
                    changeTarget = value;
                    changeEventName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Wraps the base value. The setter validates the text, moves the caret to the end when the
        /// field is focused, redraws, and raises the base onChange only when the text really
        /// changed.
        /// </summary>
        public string Value
        {
            get
            {
                // Make sure to perform validation first
                if (mDoInit) Init();
                return mValue;
            }
            set
            {
                // Make sure to perform validation first
                if (mDoInit) Init();
                // mDrawStart is static on UIInput and shared by all fields; resetting it scrolls
                // the label back to the start.
                UIInput.mDrawStart = 0;

                if (Application.platform == RuntimePlatform.BB10Player)
                {
                    // Turns the two-character sequence backslash-b into a real backspace character
                    // before validation.
                    value = value.Replace("\\b", "\b");
                }

                // Applies the base validation mode, e.g. Validation.Integer for ID fields.
                value = Validate(value);

                if (mValue != value)
                {
                    mValue = value;

                    if (isSelected)
                    {
                        // Places the caret after the last character. For empty text it goes to
                        // index 0.
                        if (string.IsNullOrEmpty(value))
                        {
                            mSelectionStart = 0;
                            mSelectionEnd = 0;
                        }
                        else
                        {
                            mSelectionStart = value.Length;
                            mSelectionEnd = mSelectionStart;
                        }
                    }
                    UpdateLabel();
                    // This raises the base UIInput onChange; this class's own changeEvent is
                    // raised separately by OnChange.
                    ExecuteOnChange();
                }
            }
        }

        /// <summary>
        /// Runs only while the field is focused. On the first frame after selection it opens the
        /// touch keyboard or enables IME. On later frames it polls the keyboard or the desktop
        /// input, blinks the caret and handles the Return key.
        /// </summary>
        protected override void Update()
        {
            if (isSelected)
            {
                if (mDoInit) Init();

                // Once opened, the keyboard is ignored until it reports active; otherwise the
                // not-yet-active state would match the close check below and submit at once.
                if (isWaitOpenKeyboard)
                {
                    if (UIInput.mKeyboard != null && !UIInput.mKeyboard.active) return;
                    isWaitOpenKeyboard = false;
                }

                // mSelectMe holds the frame on which selection happened, so this block runs once,
                // on a later frame.
                if (mSelectMe != -1 && mSelectMe != Time.frameCount)
                {
                    mSelectMe = -1;
                    mSelectionEnd = string.IsNullOrEmpty(mValue) ? 0 : mValue.Length;
                    UIInput.mDrawStart = 0;
                    mSelectionStart = selectAllTextOnFocus ? 0 : mSelectionEnd;
                    label.color = activeTextColor;

                    RuntimePlatform rp = Application.platform;

                    // Touch platforms get a TouchScreenKeyboard. All other platforms get IME
                    // composition positioned at the label's first world corner.
                    if (rp == RuntimePlatform.IPhonePlayer ||
                       rp == RuntimePlatform.Android ||
                       rp == RuntimePlatform.WP8Player ||
                       rp == RuntimePlatform.BB10Player ||
                       rp == RuntimePlatform.MetroPlayerARM ||
                       rp == RuntimePlatform.MetroPlayerX64 ||
                       rp == RuntimePlatform.MetroPlayerX86)
                    {
                        string text;
                        TouchScreenKeyboardType kt;

                        // In hidden mode the keyboard holds only a "|" sentinel. Anything typed
                        // after it is inserted, and an emptied keyboard counts as a backspace.
                        if (inputShouldBeHidden)
                        {
                            TouchScreenKeyboard.hideInput = true;
                            kt = keyboardType;
                            text = "|";
                        }
                        else if (inputType == InputType.Password)
                        {
                            TouchScreenKeyboard.hideInput = false;
                            kt = TouchScreenKeyboardType.Default;
                            text = mValue;
                            mSelectionStart = mSelectionEnd;
                        }
                        else
                        {
                            TouchScreenKeyboard.hideInput = false;
                            kt = keyboardType;
                            text = mValue;
                            mSelectionStart = mSelectionEnd;
                        }

                        // Saved so a cancelled keyboard can restore the text the field had when it
                        // opened.
                        cachedValue = mValue;
                        isWaitOpenKeyboard = true;

                        // Passwords open with the secure flag and no autocorrect or multiline.
                        // Other types pass defaultText as the placeholder and allow multiline only
                        // when the label is multiline and input is not hidden.
                        mKeyboard = (inputType == InputType.Password) ?
                            TouchScreenKeyboard.Open(text, kt, false, false, true) :
                            TouchScreenKeyboard.Open(text, kt, !inputShouldBeHidden && inputType == InputType.AutoCorrect,
                            label.multiLine && !hideInput, false, false, defaultText);
                    }
                    else
                    {
                        Vector2 pos = (UICamera.current != null && UICamera.current.cachedCamera != null) ?
                            UICamera.current.cachedCamera.WorldToScreenPoint(label.worldCorners[0]) :
                            label.worldCorners[0];

                        // Screen space counts y from the bottom, so it is flipped to measure from
                        // the top for the composition cursor.
                        pos.y = Screen.height - pos.y;

                        Input.imeCompositionMode = IMECompositionMode.On;
                        Input.compositionCursorPos = pos;
                    }

                    UpdateLabel();
                    // Nothing was typed on this frame, so processing stops after the field is
                    // opened.
                    if (string.IsNullOrEmpty(Input.inputString)) return;
                }

                if (UIInput.mKeyboard != null)
                {
                    string text = UIInput.mKeyboard.text;

                    if (inputShouldBeHidden)
                    {
                        // Example: keyboard text "|ab" inserts "ab", and an empty text deletes one
                        // character. The sentinel is then written back for the next keystroke.
                        if (text != "|")
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                Insert(text.Substring(1));
                            }
                            else
                            {
                                DoBackspace();
                            }
                            UIInput.mKeyboard.text = "|";
                        }
                    }
                    else if (mCached != text)
                    {
                        // mCached remembers the last keyboard text seen, so unchanged text is not
                        // diffed again on every frame.
                        mCached = text;
                        if (!UIInput.mKeyboard.done && UIInput.mKeyboard.active)
                        {
                            // The diff can cap or drop characters. When the resulting value no
                            // longer matches the keyboard, the keyboard is rewritten so it shows
                            // the capped text.
                            InsertWhenMobileInputView(text);

                            if (value != UIInput.mKeyboard.text)
                            {
                                mCached = value;
                                UIInput.mKeyboard.text = value;
                            }
                        }
                    }

                    // A keyboard that is done or closed ends editing: it submits unless cancelled,
                    // otherwise it restores cachedValue, then drops the keyboard and the focus.
                    if (UIInput.mKeyboard.done || !UIInput.mKeyboard.active)
                    {
                        if (!UIInput.mKeyboard.wasCanceled)
                        {
                            Submit();
                        }
                        else
                        {
                            value = cachedValue;
                        }
                        UIInput.mKeyboard = null;
                        isSelected = false;
                        mCached = string.Empty;
                    }
                }
                else
                {
                    // Raw typed characters are inserted only when no IME composition is in
                    // progress.
                    string text = Input.compositionString;

                    if (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(Input.inputString))
                    {
                        string ins = Input.inputString;

                        // Filter out control characters and arrow keys.
                        for (int i = 0, imax = ins.Length; i < imax; ++i)
                        {
                            char c = ins[i];
                            // Characters below space are skipped, which covers backspace and
                            // return.
                            if (c < ' ') continue;
                            if (c == '\uF700' || c == '\uF701' || c == '\uF702' || c == '\uF703') continue;
                            Insert(c.ToString());
                        }
                    }

                    if (UIInput.mLastIME != text)
                    {
                        // Extends the selection end over the uncommitted composition text so the
                        // label can show it.
                        mSelectionEnd = string.IsNullOrEmpty(text) ? mSelectionStart : mValue.Length + text.Length;
                        UIInput.mLastIME = text;
                        UpdateLabel();
                        ExecuteOnChange();
                    }
                }

                if (mCaret != null && mNextBlink < RealTime.time)
                {
                    // Toggles the caret every half second of real time.
                    mNextBlink = RealTime.time + 0.5f;
                    mCaret.enabled = !mCaret.enabled;
                }

                if (isSelected && mLastAlpha != label.finalAlpha)
                    UpdateLabel();

                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    // A new line is inserted only for OnReturnKey.NewLine, or for Default on a
                    // multiline, unvalidated, non-clamped label without Ctrl held. Awake sets
                    // onReturnKey to Submit, so by default Return submits.
                    bool shouldInsertNewLine = (onReturnKey == OnReturnKey.NewLine ||
                        (onReturnKey == OnReturnKey.Default && label.multiLine && !Input.GetKey(KeyCode.LeftControl) &&
                         !Input.GetKey(KeyCode.RightControl) && label.overflowMethod != UILabel.Overflow.ClampContent &&
                         validation == Validation.None));

                    if (shouldInsertNewLine)
                    {
                        Insert("\n");
                    }
                    else
                    {
                        // Makes the submit look like a controller Return press, then clears the
                        // key so later handlers do not see it.
                        UICamera.currentScheme = UICamera.ControlScheme.Controller;
                        UICamera.currentKey = KeyCode.Return;
                        Submit();
                        UICamera.currentKey = KeyCode.None;
                    }
                }
            }
        }

        /// <summary>
        /// Caps base insertion by the remaining length. Example: cap 10 and current length 8;
        /// inserting 5 characters gives 13, which is over 10, so only the portion
        /// UnicodeText.GetString returns for a count of 2 is inserted.
        /// </summary>
        protected override void Insert(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Empty text still goes to base.Insert and triggers OnChange.
                base.Insert(text);
                OnChange();
                return;
            }

            // Validation can reduce the text to nothing, and in that case nothing is inserted.
            text = UnicodeText.Validate(text);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (maxLength == 0)
            {
                base.Insert(text);
                OnChange();
                return;
            }

            int c = UnicodeText.GetLength(text);
            // The check uses the whole current length and does not account for selected text that
            // the insert replaces.
            if (currentValueLength + c <= maxLength)
            {
                // need check max and has remainlength.
                base.Insert(text);
                OnChange();    
            }
            else if(RemainInputLength > 0)
            {
                base.Insert(UnicodeText.GetString(text, RemainInputLength, 0));
                OnChange();
            }
        }

        /// <summary>
        /// Forces Return to submit and binds both callbacks from their serialized names, since the
        /// property setters skip binding outside play mode.
        /// </summary>
        private void Awake()
        {
            base.onReturnKey = OnReturnKey.Submit;

            if (!string.IsNullOrEmpty(submitEventName) && target != null)
            {
                submitEvent = Delegate.CreateDelegate(typeof(Action<string>), target, submitEventName) as Action<string>;
            }

            if (!string.IsNullOrEmpty(changeEventName) && changeTarget != null)
            {
                changeEvent = Delegate.CreateDelegate(typeof(Action<string, int>), changeTarget, changeEventName) as Action<string, int>;
            }
            
        }

        protected override void OnSelect(bool isSelected)
        {
            base.OnSelect(isSelected);
            // Focus changes normalize the text through GetValue and refresh the cached length.
            value = GetValue();
            currentValueLength = UnicodeText.GetLength(value);
        }

        private string cachedValue = string.Empty;
        private bool isWaitOpenKeyboard = false;

        public int RemainInputLength
        {
            get
            {
                // Only meaningful when maxLength is above 0. Example: cap 20 and length 15 leave
                // 5. With no cap the result is zero or negative, which is why callers check
                // maxLength first.
                return maxLength - currentValueLength;
            }
        }

        /// <summary>
        /// Cached length in UnicodeText.GetLength units, refreshed by OnChange, OnSelect and the
        /// mobile diff.
        /// </summary>
        int currentValueLength;

        public string GetValue()
        {
            // Strips NGUI tags. Text that is only whitespace after that returns empty. Otherwise
            // the untrimmed text is returned with runs of # or % collapsed, e.g. "a##b%%%c"
            // becomes "a#b%c".
            string removeTagStr = NguiTagValidator.OmitTags(Value);
            string hasTextStr = removeTagStr.Trim();

            if (hasTextStr.Length == 0)
            {
                return string.Empty;
            }

            string reducedSymbol = System.Text.RegularExpressions.Regex.Replace(removeTagStr, "#{2,}", "#");
            reducedSymbol = System.Text.RegularExpressions.Regex.Replace(reducedSymbol, "%{2,}", "%");

            return (hasTextStr.Length > 0) ? reducedSymbol : string.Empty;
        }

        /// <summary>
        /// Replaces the whole value, truncated to the cap. Unlike AddText, empty or invalid input
        /// clears the field.
        /// </summary>
        protected void SetText(string text)
        {
            text = UnicodeText.Validate(text);
            if (string.IsNullOrEmpty(text))
            {
                Value = string.Empty;
                OnChange();
                return;
            }

            if (maxLength == 0)
            {
                // can input all.
                Value = text;
                OnChange();
                return;
            }

            int lengthOfInsertValue = UnicodeText.GetLength(text);
            // The new text replaces the whole value, so it is compared against the full limit.
            if (lengthOfInsertValue <= maxLength)
            {
                // need check max and has remainlength.
                Value = text;
                OnChange();
            }
            else
            {
                // Example: cap 10 with a 14-character text keeps what UnicodeText.GetString
                // returns for a count of 10.
                Value = UnicodeText.GetString(text, maxLength, 0);
                OnChange();
            }
        }

        /// <summary>
        /// Appends within the remaining length; empty input after validation changes nothing. When
        /// the field is already full, the text is dropped.
        /// </summary>
        protected void AddText(string text)
        {
            text = UnicodeText.Validate(text);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (maxLength == 0)
            {
                // can input all.
                Value += text;
                OnChange();
                return;
            }

            int lengthOfInsertValue = UnicodeText.GetLength(text);
            if (lengthOfInsertValue <= RemainInputLength)
            {
                // need check max and has remainlength.
                Value += text;
                OnChange();
            }
            else if (RemainInputLength > 0)
            {
                // Example: 3 remaining and 5 to add keeps what UnicodeText.GetString returns for a
                // count of 3.
                Value += UnicodeText.GetString(text, RemainInputLength, 0);
                OnChange();
            }
        }

        protected void OnSubmit()
        {
            if (submitEvent != null)
            {
                submitEvent(value);
            }
        }

        /// <summary>
        /// Every edit path calls this after changing the text, so currentValueLength is current
        /// before the callback reads RemainInputLength.
        /// </summary>
        protected void OnChange()
        {
            currentValueLength = UnicodeText.GetLength(value);
            if (changeEvent != null)
            {
                int remainCount = maxLength == 0? 0 : RemainInputLength;
                changeEvent(value, remainCount);
            }
        }

        /// <summary>
        /// Matches Action&lt;string&gt;, so it can be named as a submit handler.
        /// </summary>
        public void DebugMethod(string text)
        {
            Debug.Log("test print : " + text);
        }

        /// <summary>
        /// Matches Action&lt;string, int&gt;, so it can be named as a change handler.
        /// </summary>
        public void DebugMethod2(string text, int remain)
        {
            Debug.Log("test print : " + text + "\nremain : " + remain);
        }

        /// <summary>
        /// Turns the keyboard's full text into capped edits of Value. The two out values of
        /// UnicodeText.CompareIndexOf decide between truncating to the keyboard text, appending its
        /// tail, or keeping a prefix of Value and appending the rest.
        /// </summary>
        protected virtual void InsertWhenMobileInputView(string text)
        {
            // Newlines are stripped, so mobile keyboard text always ends up on one line.
            text = text.Replace("\n", string.Empty);

            if (Value.Length == 0)
            {
                SetText(text);
                return;
            }

            if (text.Length == 0)
            {
                Value = text;
                OnChange();
                return;
            }

            // At equal length the keyboard text replaces the value directly; no cap check is
            // needed because the length is unchanged.
            if (currentValueLength == UnicodeText.GetLength(text))
            {
                Value = UnicodeText.Validate(text);
                OnChange();
                return;
            }

            int startIndex;
            int behindDiffrence = UnicodeText.CompareIndexOf(Value, text, out startIndex);

            if(Value.Length > text.Length && startIndex == UnicodeText.GetLength(text))
            {
                Value = text;
                OnChange();
                return;
            }

            if (Value.Length < text.Length && startIndex == currentValueLength)
            {
                // At the cap the new characters are dropped. Update then writes Value back to the
                // keyboard.
                if (RemainInputLength == 0)
                {
                    return;
                }
                text = text.Substring(behindDiffrence);
                AddText(text);
                return;
            }

            if(behindDiffrence > 0)
            {
                StringBuilder insert = new StringBuilder();
                insert.Append(text);
                // The keyboard text loses its first behindDiffrence characters, and Value keeps
                // only those characters before the remainder is appended.
                insert.Remove(0, behindDiffrence);

                if (Value.Length - behindDiffrence > 0)
                {
                    StringBuilder value = new StringBuilder();
                    value.Append(Value);
                    value.Remove(behindDiffrence, Value.Length - behindDiffrence);

                    Value = value.ToString();
                    // Refreshed before AddText so the remaining length reflects the shortened
                    // value.
                    currentValueLength = UnicodeText.GetLength(Value);
                }

                AddText(insert.ToString());
                return;
            }
            else
            {
                SetText(text);
            }
        }
    }
}
