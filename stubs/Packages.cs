// Stand-ins for the Unity packages the scripts import (uGUI, TextMeshPro, the Input System, scene management), not the
// packages themselves: only the members the scripts call, on the engine stand-in in UnityEngine/.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value, maxValue = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Where a click on the screen reaches a Button.</summary>
    public class EventSystem : Behaviour
    {
        /// <summary>Clicks the Button on the GameObject of that name if one is active and enabled; false when none is.</summary>
        public static bool Click(string buttonName)
        {
            var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.enabled && b.name == buttonName);
            button?.onClick.Invoke();
            return button != null;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: all but the objects kept by DontDestroyOnLoad go, then the scene is built.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        readonly string control;

        internal ButtonControl(string control) { this.control = control; }

        public bool isPressed => Host.IsDown(control);
        /// <summary>True in the first frame the control is down.</summary>
        public bool wasPressedThisFrame => Host.WasPressed(control);
    }

    public class Vector2Control
    {
        public Vector2 ReadValue() => Host.Pointer;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public readonly Vector2Control position = new Vector2Control();
        public readonly ButtonControl leftButton = new ButtonControl("left"), rightButton = new ButtonControl("right");
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public readonly ButtonControl eKey = new ButtonControl("e"), spaceKey = new ButtonControl("space"),
            wKey = new ButtonControl("w"), aKey = new ButtonControl("a"), sKey = new ButtonControl("s"), dKey = new ButtonControl("d");
    }
}
