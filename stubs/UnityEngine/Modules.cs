// Stand-in for the Unity engine's modules, not Unity itself: time, input, screen, logging, audio, rendering, animation and
// physics, with only the members the game's scripts call. There is no renderer, audio device or editor: what they would
// show or play is written to standard output as plain lines.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Space = 32, E = 101 }

    /// <summary>The old input API, over the same keyboard and mouse as UnityEngine.InputSystem.</summary>
    public static class Input
    {
        public static Vector2 mouseScrollDelta => new Vector2(0f, Host.Wheel);

        public static bool GetKey(string name) => Host.IsDown(name);

        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && Host.WasPressed("space");

        /// <summary>Mouse X and Mouse Y: the pointer's movement over the frame at the input manager's 0.1 per pixel.</summary>
        public static float GetAxisRaw(string axisName) =>
            axisName == "Mouse X" ? Host.PointerDelta.x * 0.1f : axisName == "Mouse Y" ? Host.PointerDelta.y * 0.1f : 0f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

    /// <summary>A named blank placeholder: there is no sound data.</summary>
    public class AudioClip : Object { }

    /// <summary>A named blank placeholder: there is no image data.</summary>
    public class Sprite : Object { }

    /// <summary>Writes a line for each sound it starts or stops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Say($"plays {clip?.name}{(loop ? " (loop)" : "")}");
        }

        public void Stop()
        {
            isPlaying = false;
            Say("stops");
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Say($"plays {clip?.name} once");

        // As in Unity, a source stops when its object is deactivated.
        void OnDisable()
        {
            if (isPlaying) Stop();
        }

        void Say(string what) => Console.WriteLine($"[sound] {name} {what}");
    }

    public class Material : Object
    {
        public Color color = Color.white;

        internal Material() { }

        public Material(Material source) { color = source.color; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        bool instanced;

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!instanced) sharedMaterial = new Material(sharedMaterial);
                instanced = true;
                return sharedMaterial;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public enum HumanBodyBones { RightHand = 18 }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        /// <summary>Always null: the stand-in has no humanoid avatar.</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - rect.position;
            return true;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    /// <summary>A box to stand on: its transform's position is the centre and its scale the size.</summary>
    public class Collider : Component { }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance, -1);

        /// <summary>Every ray the scripts cast points straight down, so that is the one direction traced: to the highest box top
        /// below the origin within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if (direction.x != 0f || direction.z != 0f || direction.y >= 0f) return false;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<Collider>())
            {
                Vector3 centre = box.transform.position, half = box.transform.lossyScale * 0.5f;
                float top = centre.y + half.y, distance = origin.y - top;
                if ((layerMask & 1 << box.gameObject.layer) == 0 || Math.Abs(origin.x - centre.x) > Math.Abs(half.x)
                    || Math.Abs(origin.z - centre.z) > Math.Abs(half.z) || distance < 0f || distance > maxDistance
                    || found && distance >= hitInfo.distance) continue;
                found = true;
                hitInfo = new RaycastHit { point = new Vector3(origin.x, top, origin.z), distance = distance };
            }
            return found;
        }
    }

    public enum ForceMode { Force = 0, VelocityChange = 2 }

    /// <summary>Moved in the fixed steps while not kinematic, pulled down when useGravity, stopped on a Collider it lands on.</summary>
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true, isKinematic;
        public Vector3 linearVelocity, angularVelocity;
        Vector3 acceleration, velocityChange;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) acceleration += force / mass;
            else velocityChange += force;
        }

        internal void Step(float deltaTime)
        {
            if (!isKinematic)
            {
                linearVelocity += acceleration * deltaTime + velocityChange;
                if (useGravity) linearVelocity += Physics.gravity * deltaTime;
                Vector3 from = transform.position, to = from + linearVelocity * deltaTime;
                if (linearVelocity.y < 0f && Physics.Raycast(from, Vector3.down, out RaycastHit hit, from.y - to.y, -1))
                {
                    to.y = hit.point.y;
                    linearVelocity.y = 0f;
                }
                transform.position = to;
            }
            acceleration = velocityChange = Vector3.zero;
        }
    }
}
