// A plain stand-in for Unity's UI and TextMeshPro: not Unity, only the members that menuCombine.cs calls,
// and the value-changed callbacks that the menu's scene wires.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Toggle : Component
    {
        bool on;
        public bool interactable = true;
        /// <summary>
        /// A plain delegate joined with +=, where Unity's Toggle exposes a UnityEvent used through
        /// AddListener.
        /// </summary>
        public Action<bool> onValueChanged;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged?.Invoke(value);
            }
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        public EventSystem() => current = this;

        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }

    public class TMP_InputField : Component
    {
        string value = "";
        public Action<string> onValueChanged;

        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}
