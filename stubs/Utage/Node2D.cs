// Stand-in for the Utage scenario engine (Node2D, Sprite2D, TextArea2D, ListView, TouchData2D): 2D
// nodes holding an alpha that fades over the engine's time, a sprite, or a text with its shown length
// and size; a list view holding its scroll offset; a touch's points.
using UnityEngine;

namespace Utage
{
    public class Node2D : MonoBehaviour
    {
        [SerializeField] float localAlpha = 1f;
        float fadeFrom, fadeTo, fadeTime, fadeElapsed;
        bool fading, destroyAfterFade;

        public float LocalAlpha
        {
            get { return localAlpha; }
            set { localAlpha = Mathf.Clamp01(value); }
        }

        /// <summary>Fades the alpha from 0 to 1 over the time.</summary>
        public void FadeIn(float time)
        {
            StartFade(0f, 1f, time, false);
        }

        /// <summary>Fades the alpha to 0 over the time, then destroys the object if asked.</summary>
        public void FadeOut(float time, bool isDestroy)
        {
            StartFade(localAlpha, 0f, time, isDestroy);
        }

        void StartFade(float from, float to, float time, bool destroy)
        {
            fadeFrom = from; fadeTo = to; fadeTime = time; fadeElapsed = 0f;
            destroyAfterFade = destroy;
            localAlpha = from;
            fading = true;
            if (time <= 0f) StepFade(0f);
        }

        void StepFade(float dt)
        {
            fadeElapsed += dt;
            float t = fadeTime > 0f ? Mathf.Clamp01(fadeElapsed / fadeTime) : 1f;
            localAlpha = Mathf.Lerp(fadeFrom, fadeTo, t);
            if (t >= 1f)
            {
                fading = false;
                if (destroyAfterFade) Destroy(gameObject);
            }
        }

        protected virtual void Update()
        {
            if (fading) StepFade(Time.deltaTime);
        }
    }

    public class Sprite2D : Node2D
    {
        [SerializeField] Sprite sprite;

        public Sprite Sprite
        {
            get { return sprite; }
            set { sprite = value; }
        }
    }

    public class TextArea2D : Node2D
    {
        [SerializeField] string mText = "";
        [SerializeField] float size = 24f;
        TextData textData;
        int lengthOfView = -1;

        public string text
        {
            get { return mText; }
            set { mText = value ?? ""; textData = null; }
        }

        public TextData TextData
        {
            get { return textData ?? new TextData(mText); }
            set { textData = value; mText = value != null ? value.OriginalText : ""; }
        }

        /// <summary>Characters shown (-1: all).</summary>
        public int LengthOfView
        {
            get { return lengthOfView; }
            set { lengthOfView = value; }
        }

        /// <summary>The text as far as it is shown.</summary>
        public string ShownText
        {
            get { return lengthOfView < 0 || lengthOfView >= mText.Length ? mText : mText.Substring(0, lengthOfView); }
        }

        public float Size
        {
            get { return size; }
            set { size = value; }
        }
    }

    /// <summary>A scrolling list (the backlog): holds its scroll offset.</summary>
    public class ListView : MonoBehaviour
    {
        public bool scrollEnable = true;

        public Vector2 ScrollOffset { get; private set; }
        public bool IsScrolling { get; private set; }

        public bool IsScrollEnable() { return scrollEnable; }

        /// <summary>Moves the list by the drag; false when it cannot scroll.</summary>
        public bool Scroll(Vector2 diff)
        {
            if (!scrollEnable) return false;
            IsScrolling = true;
            ScrollOffset += diff;
            return true;
        }

        public void ScrollEnd() { IsScrolling = false; }
    }

    /// <summary>A touch on a 2D node: where it started, was last and is now.</summary>
    public class TouchData2D
    {
        public Vector2 StartPoint;
        public Vector2 LastPoint;
        public Vector2 TouchPoint;
        public bool IsCanceled { get; private set; }

        public void Cancel() { IsCanceled = true; }
    }
}
