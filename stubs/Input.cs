// Stand-in for the XNA Framework 3.1 input API (Microsoft.Xna.Framework.Input): four game pads,
// always connected, read from the stand-in's pad table, and a keyboard with no key down. Tests set
// held pad states with GamePad.SetState and queue one-frame presses with GamePad.Press; a running
// game (Game.Run) also reads lines "<pad 1-4> <Buttons name>" from standard input as presses.
using System;
using System.Collections.Generic;
using System.Threading;
using PadButtons = Microsoft.Xna.Framework.Input.Buttons;

namespace Microsoft.Xna.Framework.Input
{
    #region Enums
    /// <summary>
    /// Game pad buttons, with XNA's flag values.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        BigButton = 2048,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 2097152,
        RightTrigger = 4194304,
        LeftTrigger = 8388608,
        RightThumbstickUp = 16777216,
        RightThumbstickDown = 33554432,
        RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728,
        LeftThumbstickUp = 268435456,
        LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824
    }

    public enum ButtonState
    {
        Released = 0,
        Pressed = 1
    }

    /// <summary>
    /// The keys the game asks about, with XNA's values.
    /// </summary>
    public enum Keys
    {
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40
    }
    #endregion

    #region Pad state parts
    public struct GamePadButtons
    {
        private readonly Buttons buttons;

        public GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }

        private ButtonState Get(Buttons button)
        {
            return (buttons & button) == button ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadDPad
    {
        private readonly Buttons buttons;

        internal GamePadDPad(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState Down { get { return Get(Buttons.DPadDown); } }

        private ButtonState Get(Buttons button)
        {
            return (buttons & button) == button ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadThumbSticks
    {
        private readonly Vector2 left;
        private readonly Vector2 right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }
    #endregion

    #region GamePadState
    /// <summary>
    /// State of one pad. The default value has everything released. The thumbstick and trigger
    /// "buttons" follow the stick and trigger values (past 0.5), and pressing one of them moves
    /// its stick or trigger fully.
    /// </summary>
    public struct GamePadState
    {
        /// <summary>
        /// How far a stick or trigger must go to count as its button.
        /// </summary>
        private const float ButtonThreshold = 0.5f;

        private readonly PadButtons buttons;
        private readonly Vector2 leftThumbStick;
        private readonly Vector2 rightThumbStick;
        private readonly float leftTrigger;
        private readonly float rightTrigger;

        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params PadButtons[] buttons)
        {
            PadButtons all = 0;
            if (buttons != null)
            {
                foreach (PadButtons button in buttons)
                {
                    all |= button;
                }
            }
            // A pressed stick or trigger button moves its stick or trigger all the way.
            if ((all & PadButtons.LeftThumbstickLeft) != 0) leftThumbStick.X = -1f;
            if ((all & PadButtons.LeftThumbstickRight) != 0) leftThumbStick.X = 1f;
            if ((all & PadButtons.LeftThumbstickUp) != 0) leftThumbStick.Y = 1f;
            if ((all & PadButtons.LeftThumbstickDown) != 0) leftThumbStick.Y = -1f;
            if ((all & PadButtons.RightThumbstickLeft) != 0) rightThumbStick.X = -1f;
            if ((all & PadButtons.RightThumbstickRight) != 0) rightThumbStick.X = 1f;
            if ((all & PadButtons.RightThumbstickUp) != 0) rightThumbStick.Y = 1f;
            if ((all & PadButtons.RightThumbstickDown) != 0) rightThumbStick.Y = -1f;
            if ((all & PadButtons.LeftTrigger) != 0) leftTrigger = 1f;
            if ((all & PadButtons.RightTrigger) != 0) rightTrigger = 1f;

            // And a stick or trigger pushed far enough presses its button.
            if (leftThumbStick.X < -ButtonThreshold) all |= PadButtons.LeftThumbstickLeft;
            if (leftThumbStick.X > ButtonThreshold) all |= PadButtons.LeftThumbstickRight;
            if (leftThumbStick.Y > ButtonThreshold) all |= PadButtons.LeftThumbstickUp;
            if (leftThumbStick.Y < -ButtonThreshold) all |= PadButtons.LeftThumbstickDown;
            if (rightThumbStick.X < -ButtonThreshold) all |= PadButtons.RightThumbstickLeft;
            if (rightThumbStick.X > ButtonThreshold) all |= PadButtons.RightThumbstickRight;
            if (rightThumbStick.Y > ButtonThreshold) all |= PadButtons.RightThumbstickUp;
            if (rightThumbStick.Y < -ButtonThreshold) all |= PadButtons.RightThumbstickDown;
            if (leftTrigger > ButtonThreshold) all |= PadButtons.LeftTrigger;
            if (rightTrigger > ButtonThreshold) all |= PadButtons.RightTrigger;

            this.buttons = all;
            this.leftThumbStick = leftThumbStick;
            this.rightThumbStick = rightThumbStick;
            this.leftTrigger = leftTrigger;
            this.rightTrigger = rightTrigger;
        }

        /// <summary>
        /// The stand-in's pads are always connected.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        public GamePadButtons Buttons
        {
            get { return new GamePadButtons(buttons); }
        }

        public GamePadDPad DPad
        {
            get { return new GamePadDPad(buttons); }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get { return new GamePadThumbSticks(leftThumbStick, rightThumbStick); }
        }

        public bool IsButtonDown(PadButtons button)
        {
            return (buttons & button) == button;
        }

        public bool IsButtonUp(PadButtons button)
        {
            return (buttons & button) != button;
        }

        /// <summary>
        /// This state with one more button down.
        /// </summary>
        internal GamePadState With(PadButtons button)
        {
            return new GamePadState(leftThumbStick, rightThumbStick, leftTrigger, rightTrigger, buttons, button);
        }
    }
    #endregion

    #region GamePad
    /// <summary>
    /// The pad table: a held state per pad (SetState) plus queued one-frame presses (Press, or
    /// a standard input line). The game loop applies one queued press per frame, leaving a
    /// released frame between two presses so that each is seen as a new press.
    /// </summary>
    public static class GamePad
    {
        #region Press
        private struct PadPress
        {
            public PlayerIndex Index;
            public Buttons Button;
        }
        #endregion

        private const int PadCount = 4;

        private static readonly object sync = new object();
        private static readonly GamePadState[] held = new GamePadState[PadCount];
        private static readonly Queue<PadPress> queued = new Queue<PadPress>();
        private static PadPress? current;
        private static bool lastFrameHadPress;
        private static bool consoleInputStarted;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                GamePadState state = held[(int)playerIndex];
                if (current.HasValue && current.Value.Index == playerIndex)
                {
                    state = state.With(current.Value.Button);
                }
                return state;
            }
        }

        /// <summary>
        /// The pad whose queued press is down in this frame, if any.
        /// </summary>
        internal static PlayerIndex? PressedPad
        {
            get
            {
                lock (sync)
                {
                    return current.HasValue ? current.Value.Index : (PlayerIndex?)null;
                }
            }
        }

        /// <summary>
        /// Holds a pad in the given state until it is set again.
        /// </summary>
        public static void SetState(PlayerIndex index, GamePadState state)
        {
            lock (sync)
            {
                held[(int)index] = state;
            }
        }

        /// <summary>
        /// Queues a press of one button, held down for exactly one frame.
        /// </summary>
        public static void Press(PlayerIndex index, Buttons button)
        {
            PadPress press = new PadPress();
            press.Index = index;
            press.Button = button;
            lock (sync)
            {
                queued.Enqueue(press);
            }
        }

        /// <summary>
        /// Called by the game loop before a frame: applies the next queued press, unless the
        /// frame before had one.
        /// </summary>
        internal static void BeginFrame()
        {
            lock (sync)
            {
                current = null;
                if (!lastFrameHadPress && queued.Count > 0)
                {
                    current = queued.Dequeue();
                }
            }
        }

        /// <summary>
        /// Called by the game loop after a frame: releases the frame's press.
        /// </summary>
        internal static void EndFrame()
        {
            lock (sync)
            {
                lastFrameHadPress = current.HasValue;
                current = null;
            }
        }

        /// <summary>
        /// Starts (once per process) a background thread that turns standard input lines
        /// "&lt;pad 1-4&gt; &lt;Buttons name&gt;" into presses; other lines are ignored, and the
        /// game keeps running when the input ends.
        /// </summary>
        internal static void StartConsoleInput()
        {
            lock (sync)
            {
                if (consoleInputStarted)
                {
                    return;
                }
                consoleInputStarted = true;
            }
            Thread reader = new Thread(ReadConsoleInput);
            reader.IsBackground = true;
            reader.Name = "Pad input from standard input";
            reader.Start();
        }

        private static void ReadConsoleInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                PlayerIndex index;
                Buttons button;
                if (TryParsePress(line, out index, out button))
                {
                    Press(index, button);
                }
            }
        }

        /// <summary>
        /// Reads "1 Start" as pad One, Buttons.Start (button names in any case).
        /// </summary>
        internal static bool TryParsePress(string line, out PlayerIndex index, out Buttons button)
        {
            index = PlayerIndex.One;
            button = 0;
            string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
            {
                return false;
            }
            int pad;
            if (!int.TryParse(parts[0], out pad) || pad < 1 || pad > PadCount)
            {
                return false;
            }
            foreach (Buttons candidate in Enum.GetValues(typeof(Buttons)))
            {
                if (string.Equals(candidate.ToString(), parts[1], StringComparison.OrdinalIgnoreCase))
                {
                    index = (PlayerIndex)(pad - 1);
                    button = candidate;
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

    #region Keyboard
    /// <summary>
    /// A keyboard state with no key down.
    /// </summary>
    public struct KeyboardState
    {
        public bool IsKeyDown(Keys key)
        {
            return false;
        }

        public bool IsKeyUp(Keys key)
        {
            return true;
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return new KeyboardState();
        }
    }
    #endregion
}
