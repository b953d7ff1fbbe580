// Stand-in for the engine's UI (UnityEngine.UI), not the UI itself: the members that the scripts
// and the start call. Nothing is drawn; the start taps buttons and toggles by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public bool raycastTarget;
        public float fillAmount = 1;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio = 1;
    }

    public class Button : Behaviour
    {
        public Image image;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() => calls.ForEach(call => call());
        }
    }

    public class Toggle : Behaviour
    {
        bool on;
        ToggleGroup inGroup;
        public bool interactable = true;

        public ToggleGroup group
        {
            get => inGroup;
            set { inGroup = value; value.toggles.Add(this); }
        }

        // Turning one on turns the rest of its group off.
        public bool isOn
        {
            get => on;
            set
            {
                on = value;
                if (value && inGroup != null)
                    inGroup.toggles.ForEach(other => other.on = other == this);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public void SetAllTogglesOff() => toggles.ForEach(toggle => toggle.isOn = false);
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}
