/*
 * Polls the keyboard and gamepad for four players once per update and answers queries about them:
 * keys and buttons newly pressed, buttons held, menu actions, and thumbstick moves past a dead
 * zone. Update must run once per frame before any query, because it shifts the current states into
 * the last ones and every new-press check compares the two. Each query takes a nullable player. A
 * value checks that player only, while null tries players One to Four in turn and reports the
 * match through the out parameter. The thumbstick methods share one repeat timer that lets a held
 * stick report repeated moves.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AvatarQuiz
{
    public class InputState
    {
        /// <summary>
        /// Directions accepted by the two thumbstick methods.
        /// </summary>
        public enum Direction
        {
            Down,
            Up,
            Left,
            Right
        }

        /// <summary>
        /// Size of every per-player array below. Index i holds the state of PlayerIndex i, so One
        /// is 0 and Four is 3.
        /// </summary>
        public const int MaxInputs = 4;
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;
        /// <summary>
        /// Copies of the current states from the previous Update, used to detect edges.
        /// </summary>
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;
        /// <summary>
        /// Set once a pad reports connected and never cleared here, so it stays true after the pad
        /// is unplugged.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        /// <summary>
        /// Seconds that must pass between repeated reports from a held thumbstick. At 60 updates
        /// per second, 0.1 s is about six updates.
        /// </summary>
        public float repeatDelay = 0.1f;
        /// <summary>
        /// A thumbstick axis must strictly exceed this value, in either sign, to count as pushed. A
        /// value exactly at 0.5 counts as neither pushed nor released.
        /// </summary>
        public float deadZone = 0.5f;

        /// <summary>
        /// Repeat timer shared by all players, both sticks and all directions. It grows every
        /// Update and is reset to 0 by any continuous thumbstick check made once it has reached
        /// repeatDelay, whether or not that check returns true.
        /// </summary>
        private float elapsedTime;

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
            GamePadWasConnected = new bool[MaxInputs];
        }

        // Reads the latest state of the keyboard and gamepad, and advances the repeat timer.
        public void Update(GameTime gameTime)
        {
            // The timer grows before states are read, so queries in this frame already see the
            // added time.
            elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            for (int i = 0; i < MaxInputs; ++i)
            {
                // This must come before the new reads: the old current state becomes the last
                // state. On the first Update after a press, Current shows the button down and Last
                // shows it up.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Keep track of whether a gamepad has ever been connected, so we can detect if it is unplugged.
                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }
        }


        // Helper for checking if a key was newly pressed during this update.
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // With a player given, it counts as a press only if the key is down now and was up at
            // the previous Update.
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return (CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key));
            }
            // Null means any player: the calls run One to Four and stop at the first press. Each
            // call writes the out value, so it names the matching player, or Four when none
            // matched.
            return IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Four, out playerIndex);
        }


        // Helper for checking if a button was newly pressed during this update.
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return (CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button));
            }
            // Same any-player scan as for keys. On false, the out value is Four.
            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        // Helper for checking if a button is pressed during this update.
        public bool IsButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Unlike IsNewButtonPress, this ignores the last state, so it stays true on every
            // update the button is held.
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return (CurrentGamePadStates[i].IsButtonDown(button));
            }
            return IsButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsButtonPress(button, PlayerIndex.Four, out playerIndex);
        }


        // Checks for a "menu select" input action.
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Checks run in order and stop at the first hit. The out value comes from the last
            // check evaluated, so with a null player it names the matching player, or Four when
            // nothing matched.
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex);
        }


        public bool IsStart(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        // Checks for a "menu cancel" input action.
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex);
        }

        public bool IsBack(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // These use the stick-as-button values LeftThumbstickUp and LeftThumbstickDown, so the
            // deadZone field plays no part here, unlike in IsMenuLeft and IsMenuRight.
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Uses the left-stick method with the D-pad included and no repeat, so a held stick
            // reports one move until it returns inside the dead zone.
            return IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) || ThumbPadMoveLeftDZ(Direction.Left, controllingPlayer, true, false, out playerIndex);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) || ThumbPadMoveLeftDZ(Direction.Right, controllingPlayer, true, false, out playerIndex);
        }

        // Checks for a "pause the game" input action.
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Escape and Back are also read by IsMenuCancel and IsBack, so a caller checking both
            // sees the same press in each.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Reports a left-stick move in the given direction for one player, or for the first of
        /// four when controllingPlayer is null. Without repeat, a move counts only on the update
        /// the axis crosses the dead zone. For example, last X 0.3 and current X 0.7 returns true,
        /// while last 0.6 and current 0.7 returns false. With continuous true and the timer at
        /// repeatDelay or more, it resets the timer and returns true for as long as the axis is
        /// past the dead zone. includeDPad also accepts a new press on the matching D-pad button.
        /// </summary>
        public bool ThumbPadMoveLeftDZ(Direction direction, PlayerIndex? controllingPlayer, bool includeDPad, bool continuous, out PlayerIndex playerIndex)
        {
            // Under null, player One's call runs first. If that call resets the timer and finds no
            // move, players Two to Four see the timer at 0 and get only the crossing check in that
            // same call.
            if (controllingPlayer == null)
                return ThumbPadMoveLeftDZ(direction, PlayerIndex.One, includeDPad, continuous, out playerIndex) ||
                          ThumbPadMoveLeftDZ(direction, PlayerIndex.Two, includeDPad, continuous, out playerIndex) ||
                          ThumbPadMoveLeftDZ(direction, PlayerIndex.Three, includeDPad, continuous, out playerIndex) ||
                          ThumbPadMoveLeftDZ(direction, PlayerIndex.Four, includeDPad, continuous, out playerIndex);
            playerIndex = (PlayerIndex)controllingPlayer;
            int i = (int)playerIndex;
            if (direction == Direction.Right)
            {
                // The nested ifs have no else. When the timer has not elapsed, or continuous is
                // false, control falls through to the crossing check below.
                if (elapsedTime >= repeatDelay)
                    if (continuous)
                    {
                        elapsedTime = 0;
                        // The crossing clause is covered by the held clause, so in effect this
                        // returns true whenever X exceeds deadZone or DPadRight is newly pressed.
                        if (includeDPad)
                            return (CurrentGamePadStates[i].ThumbSticks.Left.X > deadZone && LastGamePadStates[i].ThumbSticks.Left.X < deadZone) || CurrentGamePadStates[i].ThumbSticks.Left.X > deadZone || IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex);
                        return CurrentGamePadStates[i].ThumbSticks.Left.X > deadZone && LastGamePadStates[i].ThumbSticks.Left.X < deadZone || CurrentGamePadStates[i].ThumbSticks.Left.X > deadZone;
                    }
                if (includeDPad)
                    return (CurrentGamePadStates[i].ThumbSticks.Left.X > deadZone && LastGamePadStates[i].ThumbSticks.Left.X < deadZone) ||
                           IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex);
                return CurrentGamePadStates[i].ThumbSticks.Left.X > deadZone && LastGamePadStates[i].ThumbSticks.Left.X < deadZone;
            }
            // Left mirrors Right, with the axis compared against -deadZone.
            if (direction == Direction.Left)
            {
                if (elapsedTime >= repeatDelay)
                    if (continuous)
                    {
                        elapsedTime = 0;
                        if (includeDPad)
                            return (CurrentGamePadStates[i].ThumbSticks.Left.X < -deadZone && LastGamePadStates[i].ThumbSticks.Left.X > -deadZone) || CurrentGamePadStates[i].ThumbSticks.Left.X < -deadZone || IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex);
                        return CurrentGamePadStates[i].ThumbSticks.Left.X < -deadZone && LastGamePadStates[i].ThumbSticks.Left.X > -deadZone || CurrentGamePadStates[i].ThumbSticks.Left.X < -deadZone;
                    }
                if (includeDPad)
                    return (CurrentGamePadStates[i].ThumbSticks.Left.X < -deadZone && LastGamePadStates[i].ThumbSticks.Left.X > -deadZone) ||
                           IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex);
                return CurrentGamePadStates[i].ThumbSticks.Left.X < -deadZone && LastGamePadStates[i].ThumbSticks.Left.X > -deadZone;
            }
            // Up and Down repeat the same pattern on the Y axis: Up tests Y above deadZone and
            // Down tests Y below -deadZone.
            if (direction == Direction.Up)
            {
                if (elapsedTime >= repeatDelay)
                    if (continuous)
                    {
                        elapsedTime = 0;
                        if (includeDPad)
                            return (CurrentGamePadStates[i].ThumbSticks.Left.Y > deadZone && LastGamePadStates[i].ThumbSticks.Left.Y < deadZone) || CurrentGamePadStates[i].ThumbSticks.Left.Y > deadZone || IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex);
                        return CurrentGamePadStates[i].ThumbSticks.Left.Y > deadZone && LastGamePadStates[i].ThumbSticks.Left.Y < deadZone || CurrentGamePadStates[i].ThumbSticks.Left.Y > deadZone;
                    }
                if (includeDPad)
                    return (CurrentGamePadStates[i].ThumbSticks.Left.Y > deadZone && LastGamePadStates[i].ThumbSticks.Left.Y < deadZone) ||
                           IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex);
                return CurrentGamePadStates[i].ThumbSticks.Left.Y > deadZone && LastGamePadStates[i].ThumbSticks.Left.Y < deadZone;
            }
            // Only a Direction value outside the four named ones reaches this, and it returns
            // false.
            if (direction != Direction.Down)
                return false;
            if (elapsedTime >= repeatDelay)
                if (continuous)
                {
                    elapsedTime = 0;
                    if (includeDPad)
                        return (CurrentGamePadStates[i].ThumbSticks.Left.Y < -deadZone && LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone) || CurrentGamePadStates[i].ThumbSticks.Left.Y < -deadZone || IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex);
                    return CurrentGamePadStates[i].ThumbSticks.Left.Y < -deadZone && LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone || CurrentGamePadStates[i].ThumbSticks.Left.Y < -deadZone;
                }
            if (includeDPad)
                return (CurrentGamePadStates[i].ThumbSticks.Left.Y < -deadZone && LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone) ||
                       IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex);
            // The same crossing check as the other directions, written as nested tests.
            if (CurrentGamePadStates[i].ThumbSticks.Left.Y < -deadZone)
                return LastGamePadStates[i].ThumbSticks.Left.Y > -deadZone;
            return false;
        }

        /// <summary>
        /// Right-stick version of ThumbPadMoveLeftDZ with no D-pad option. It uses the same
        /// null-player scan, crossing check and repeat rule, and shares the same timer. A
        /// continuous check here can therefore reset the timer for a left-stick check made later in
        /// the same update.
        /// </summary>
        public bool ThumbPadMoveRightDZ(Direction direction, PlayerIndex? controllingPlayer, bool continuous, out PlayerIndex playerIndex)
        {
            if (controllingPlayer == null)
                return ThumbPadMoveRightDZ(direction, PlayerIndex.One, continuous, out playerIndex) ||
                     ThumbPadMoveRightDZ(direction, PlayerIndex.Two, continuous, out playerIndex) ||
                     ThumbPadMoveRightDZ(direction, PlayerIndex.Three, continuous, out playerIndex) ||
                     ThumbPadMoveRightDZ(direction, PlayerIndex.Four, continuous, out playerIndex);
            playerIndex = (PlayerIndex)controllingPlayer;
            int i = (int)playerIndex;
            if (direction == Direction.Right)
            {
                if (elapsedTime >= repeatDelay)
                    if (continuous)
                    {
                        elapsedTime = 0;
                        // The result is true whenever X exceeds deadZone. The crossing test only
                        // makes the return happen earlier.
                        if (CurrentGamePadStates[i].ThumbSticks.Right.X > deadZone && LastGamePadStates[i].ThumbSticks.Right.X < deadZone)
                            return true;
                        return CurrentGamePadStates[i].ThumbSticks.Right.X > deadZone;
                    }
                if (CurrentGamePadStates[i].ThumbSticks.Right.X > deadZone)
                    return LastGamePadStates[i].ThumbSticks.Right.X < deadZone;
                return false;
            }
            if (direction == Direction.Left)
            {
                if (elapsedTime >= repeatDelay)
                    if (continuous)
                    {
                        elapsedTime = 0;
                        if (CurrentGamePadStates[i].ThumbSticks.Right.X < -deadZone && LastGamePadStates[i].ThumbSticks.Right.X > -deadZone)
                            return true;
                        return CurrentGamePadStates[i].ThumbSticks.Right.X < -deadZone;
                    }
                if (CurrentGamePadStates[i].ThumbSticks.Right.X < -deadZone)
                    return LastGamePadStates[i].ThumbSticks.Right.X > -deadZone;
                return false;
            }
            if (direction == Direction.Up)
            {
                if (elapsedTime >= repeatDelay)
                    if (continuous)
                    {
                        elapsedTime = 0;
                        if (CurrentGamePadStates[i].ThumbSticks.Right.Y > deadZone && LastGamePadStates[i].ThumbSticks.Right.Y < deadZone)
                            return true;
                        return CurrentGamePadStates[i].ThumbSticks.Right.Y > deadZone;
                    }
                if (CurrentGamePadStates[i].ThumbSticks.Right.Y > deadZone)
                    return LastGamePadStates[i].ThumbSticks.Right.Y < deadZone;
                return false;
            }
            // Only an undefined Direction value reaches this.
            if (direction != Direction.Down)
                return false;
            if (elapsedTime >= repeatDelay)
                if (continuous)
                {
                    elapsedTime = 0;
                    if (CurrentGamePadStates[i].ThumbSticks.Right.Y < -deadZone && LastGamePadStates[i].ThumbSticks.Right.Y > -deadZone)
                        return true;
                    return CurrentGamePadStates[i].ThumbSticks.Right.Y < -deadZone;
                }
            if (CurrentGamePadStates[i].ThumbSticks.Right.Y < -deadZone)
                return LastGamePadStates[i].ThumbSticks.Right.Y > -deadZone;
            return false;
        }
    }
}
