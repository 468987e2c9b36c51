// Stand-in for the engine's UI and events: values are kept and events fire; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        public void RemoveAllListeners() => Clear();
        protected abstract void Clear();
        /// <summary>
        /// Always 0 in this stub. Unity counts the listeners set up in the inspector.
        /// </summary>
        public int GetPersistentEventCount() => 0;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        protected override void Clear() => calls.Clear();
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        protected override void Clear() => calls.Clear();
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Sets color's alpha at once and ignores duration and ignoreTimeScale. Unity fades the
        /// canvas renderer's alpha over the duration and leaves color alone.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
        public void SetAllDirty() { }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite { get; set; }
        /// <summary>
        /// Reads and writes sprite itself here. Unity keeps a separate override and falls back to
        /// sprite only when the override is null.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        float fill = 1f;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public bool preserveAspect { get; set; }
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Texture mainTexture => texture;
        public void SetNativeSize() { if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        /// <summary>Lines as laid out in the text's width, taking a character as half the font size wide.</summary>
        public TextGenerator cachedTextGenerator => new TextGenerator(text, Mathf.Max(1, Mathf.FloorToInt(rectTransform.sizeDelta.x / (fontSize * 0.5f))));
        /// <summary>
        /// An estimate from character count and font size that measures no glyphs, unlike Unity.
        /// preferredHeight likewise counts only line breaks and does no wrapping.
        /// </summary>
        public float preferredWidth => text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * 1.2f * (text.Split('\n').Length);
    }

    public struct UILineInfo { public int startCharIdx; }
    public class TextGenerator
    {
        public IList<UILineInfo> lines { get; } = new List<UILineInfo>();
        internal TextGenerator(string text, int per_line)
        {
            int start = 0;
            foreach (string paragraph in (text ?? "").Split('\n'))
            {
                // Lines break every per_line characters, not at word boundaries as Unity's
                // generator does. An empty paragraph still gives one line.
                int count = Math.Max(1, (paragraph.Length + per_line - 1) / per_line);
                for (int i = 0; i < count; i++) lines.Add(new UILineInfo { startCharIdx = start + i * per_line });
                start += paragraph.Length + 1;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool IsInteractable() => interactable;
        public virtual void Select() => EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        /// <summary>
        /// The toggle's group is not consulted, so other toggles in it stay on, unlike Unity.
        /// </summary>
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
        public void SetIsOnWithoutNotify(bool value) => on = value;
    }
    public class ToggleGroup : UIBehaviour { public bool allowSwitchOff { get; set; } }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float v;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public float value { get => v; set => Set(value, true); }
        public float normalizedValue { get => maxValue == minValue ? 0f : (v - minValue) / (maxValue - minValue); set => value = Mathf.Lerp(minValue, maxValue, value); }
        public void SetValueWithoutNotify(float value) => Set(value, false);
        void Set(float value, bool notify)
        {
            value = Mathf.Clamp(value, minValue, maxValue);
            if (wholeNumbers) value = Mathf.Round(value);
            if (value == v) return;
            v = value;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        float v;
        /// <summary>
        /// The event fires even when the clamped value is unchanged. Unity skips the event then.
        /// </summary>
        public float value { get => v; set { v = Mathf.Clamp01(value); onValueChanged.Invoke(v); } }
        public float size { get; set; } = 0.2f;
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        string t = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public bool isFocused { get; private set; }
        public bool readOnly { get; set; }
        public int caretPosition { get; set; }
        public string text
        {
            get => t;
            set { string n = value ?? ""; if (characterLimit > 0 && n.Length > characterLimit) n = n.Substring(0, characterLimit); if (n == t) return; t = n; onValueChanged.Invoke(t); }
        }
        /// <summary>
        /// No characterLimit cut is made here, unlike the text setter. Unity applies the limit here
        /// too.
        /// </summary>
        public void SetTextWithoutNotify(string value) => t = value ?? "";
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() => isFocused = false;
        /// <summary>What typing TEXT and leaving the field does: value-changed, then end-edit.</summary>
        public void Type(string value) { isFocused = true; text = value; isFocused = false; onEndEdit.Invoke(t); }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            public string text; public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        int v;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        public int value
        {
            get => v;
            set { int n = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1)); if (n == v) return; v = n; RefreshShownValue(); onValueChanged.Invoke(v); }
        }
        /// <summary>
        /// The index is not clamped here, unlike in the value setter and in Unity.
        /// </summary>
        public void SetValueWithoutNotify(int value) { v = value; RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); v = 0; }
        public void AddOptions(List<string> o) { foreach (string s in o) options.Add(new OptionData(s)); }
        public void AddOptions(List<OptionData> o) => options.AddRange(o);
        public void RefreshShownValue() { if (captionText != null && v < options.Count) captionText.text = options[v].text; }
        /// <summary>
        /// Empty here. Unity builds and shows the option list.
        /// </summary>
        public void Show() { }
        public void Hide() { }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
        public Vector2 velocity { get; set; }
        public void StopMovement() => velocity = Vector2.zero;
    }

    public class Mask : UIBehaviour { }
    public class RectMask2D : UIBehaviour { }
    public class Outline : UIBehaviour { public Color effectColor { get; set; } }
    public class Shadow : UIBehaviour { public Color effectColor { get; set; } }
    public class LayoutElement : UIBehaviour { public float preferredHeight { get; set; } public float preferredWidth { get; set; } }
    public class LayoutGroup : UIBehaviour { }
    public class VerticalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
    public class HorizontalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize { get; set; } }
    public class ContentSizeFitter : UIBehaviour { }
    public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution { get; set; } public float matchWidthOrHeight { get; set; } }
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public static void ForceUpdateCanvases() { }
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Camera : Behaviour
    {
        /// <summary>
        /// Falls back to making a camera when none exists, and takes any camera rather than the one
        /// tagged MainCamera. Unity gives null when there is none.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>() ?? new GameObject("Main Camera").AddComponent<Camera>();
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; }
        /// <summary>
        /// Both conversions return the point unchanged here, unlike Unity, which projects it
        /// through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;
        /// <summary>
        /// Always false here. Unity raycasts the pointer against the UI.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
        void Awake() { current = this; }
    }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
    }
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers { get; set; } = new List<Entry>();
    }
}
