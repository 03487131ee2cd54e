// Stand-ins for two asset-store packages the scripts use, not the packages themselves: the Starter Assets player
// controller and the Ilumisoft radar, with only the members the scripts call, doing that work on the engine stand-in.
using UnityEngine;
using UnityEngine.InputSystem;

namespace StarterAssets
{
    /// <summary>While enabled, reads W/A/S/D into move: x to the right, y forward.</summary>
    public class StarterAssetsInputs : MonoBehaviour
    {
        public Vector2 move;

        void Update()
        {
            var keys = Keyboard.current;
            move = new Vector2((keys.dKey.isPressed ? 1f : 0f) - (keys.aKey.isPressed ? 1f : 0f), (keys.wKey.isPressed ? 1f : 0f) - (keys.sKey.isPressed ? 1f : 0f));
        }

        void OnDisable() => move = Vector2.zero;
    }

    /// <summary>While enabled and canMove, walks the player along its own facing by the inputs' move vector.</summary>
    public class ThirdPersonController : MonoBehaviour
    {
        public float MoveSpeed = 2f;
        public bool canMove = true;
        StarterAssetsInputs input;

        void Start() => input = GetComponent<StarterAssetsInputs>();

        void Update()
        {
            if (!canMove || input == null) return;
            transform.position += (transform.right * input.move.x + transform.forward * input.move.y) * MoveSpeed * Time.deltaTime;
        }
    }
}

namespace Ilumisoft.RadarSystem
{
    /// <summary>Marks an object for the radar: it shows there while this component is enabled.</summary>
    public class Locatable : MonoBehaviour { }
}
