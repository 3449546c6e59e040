// Stand-in for the Unity engine's UI (UnityEngine.UI) and events (UnityEngine.Events): components that keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { internal Button owner; }
        ButtonClickedEvent clicked;
        // A copy made by Instantiate gets its own event, without the listeners added at run time, as in Unity.
        public ButtonClickedEvent onClick
        {
            get { if (clicked == null || clicked.owner != this) clicked = new ButtonClickedEvent { owner = this }; return clicked; }
        }
    }

    public class Slider : Selectable
    {
        public float maxValue = 1;
        float v;
        /// <summary>
        /// Unity clamps between minValue and maxValue and clamps again when maxValue changes; here
        /// the floor is fixed at 0 and maxValue is a plain field, so lowering it leaves a larger
        /// value in place.
        /// </summary>
        public float value { get => v; set => v = Mathf.Clamp(value, 0, maxValue); }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }

    public class GridLayoutGroup : MonoBehaviour { }
}
