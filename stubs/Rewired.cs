// Stand-in for the Rewired input library: four players whose action values the host sets each
// frame. Not the library: no devices, maps or controllers.
using System;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerList players { get; } = new PlayerList();
    }

    public class PlayerList
    {
        readonly Player[] list = { new Player(), new Player(), new Player(), new Player() };

        public int playerCount => list.Length;

        public Player GetPlayer(int playerId) => list[playerId];

        internal void EndFrame() => Array.ForEach(list, p => p.values.CopyTo(p.previous, 0));

        internal void Reset() => Array.ForEach(list, p => p.Clear());
    }

    public class Player
    {
        /// <summary>
        /// Action names by id, as InputController's constants number them.
        /// </summary>
        public static readonly string[] ActionNames = { "Horizontal", "Vertical", "Jump", "Sprint", "Interact", "Shoot", "MousePositionX", "MousePositionY", "Zoom", "HoldPosition", "Menu" };
        internal readonly float[] values = new float[ActionNames.Length];
        internal readonly float[] previous = new float[ActionNames.Length];

        /// <summary>
        /// Lets go of every action, so that the next frame's held buttons count as pressed down.
        /// </summary>
        public void Clear()
        {
            Array.Clear(values);
            Array.Clear(previous);
        }

        public void SetAction(int actionId, float value) => values[actionId] = value;

        public float GetAxis(int actionId) => values[actionId];
        public float GetAxisRaw(int actionId) => values[actionId];
        public bool GetButton(int actionId) => values[actionId] != 0;
        public bool GetButtonDown(int actionId) => values[actionId] != 0 && previous[actionId] == 0;
        public bool GetButtonDown(string actionName) => GetButtonDown(Array.IndexOf(ActionNames, actionName));
    }
}
