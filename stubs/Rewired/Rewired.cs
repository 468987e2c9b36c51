// Stand-in for the Rewired input asset: player 0's buttons and axes answer from the input script's
// `button ACTION down|up` and `axis ACTION VALUE` lines. No gamepad is attached.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; private set; } = new PlayerHelper();
        static ReInput() { Engine.ResetHooks += () => players = new PlayerHelper(); }
        public class PlayerHelper
        {
            readonly Dictionary<int, Player> made = new Dictionary<int, Player>();
            public Player GetPlayer(int playerId) => made.TryGetValue(playerId, out Player p) ? p : made[playerId] = new Player();
        }
    }

    public class Player
    {
        readonly HashSet<string> held = new HashSet<string>();
        readonly Dictionary<string, int> down_frame = new Dictionary<string, int>(), up_frame = new Dictionary<string, int>();
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>What the input script's button and axis lines set.</summary>
        public void SetButton(string action, bool pressed)
        {
            if (pressed && held.Add(action)) down_frame[action] = Time.frameCount;
            else if (!pressed && held.Remove(action)) up_frame[action] = Time.frameCount;
        }
        public void SetAxis(string action, float value) => axes[action] = value;

        public bool GetButton(string action) => held.Contains(action);
        public bool GetButtonDown(string action) => down_frame.TryGetValue(action, out int f) && f == Time.frameCount;
        public bool GetButtonUp(string action) => up_frame.TryGetValue(action, out int f) && f == Time.frameCount;
        public float GetAxis(string action) => axes.TryGetValue(action, out float v) ? v : 0f;

        public class ControllerHelper
        {
            public IList<Joystick> Joysticks { get; } = new List<Joystick>();
        }
    }

    public class Controller
    {
        public string name = "";
        /// <summary>
        /// Gives null for every extension type in this stub, unlike Rewired, which returns the
        /// controller's extension when it has one of that type.
        /// </summary>
        public T GetExtension<T>() where T : ControllerExtensions.ControllerExtension => null;
    }
    public class Joystick : Controller { }
}

namespace Rewired.ControllerExtensions
{
    public abstract class ControllerExtension { }
    public class DualShock4Extension : ControllerExtension
    {
        /// <summary>
        /// Always identity here, unlike Rewired, which reports the controller's sensed orientation.
        /// </summary>
        public Quaternion GetOrientation() => Quaternion.identity;
    }
}
