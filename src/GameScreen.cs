using System;
using Microsoft.Xna.Framework;

namespace AvatarQuiz
{
    /// <summary>
    /// A screen is a single layer with its own update and draw logic, stacked with others by the
    /// ScreenManager. A screen transitions on when it is added and off when it exits; the
    /// transition position runs from 1 (fully off) to 0 (fully on).
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        bool isPopup = false;
        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;
        float transitionPosition = 1;
        ScreenState screenState = ScreenState.TransitionOn;
        bool isExiting = false;
        bool otherScreenHasFocus;
        ScreenManager screenManager;
        PlayerIndex? controllingPlayer;

        #endregion

        #region Properties

        /// <summary>
        /// A popup does not cover the screens beneath it, so they keep drawing.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        /// <summary>
        /// How long the screen takes to transition on when it is activated.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        /// <summary>
        /// How long the screen takes to transition off when it is deactivated. Zero makes
        /// ExitScreen remove the screen at once.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        /// <summary>
        /// Position of the transition, from zero (fully on, no transition) to one (fully off).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        /// <summary>
        /// Alpha of the screen for the current transition: 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - transitionPosition * 255); }
        }

        /// <summary>
        /// The current phase of the screen.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        /// <summary>
        /// True while the screen transitions off to be removed for good. The ScreenManager resets
        /// it when the screen is added again.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            internal set { isExiting = value; }
        }

        /// <summary>
        /// True when this screen has the focus (no other screen took the input this frame) and is
        /// transitioning on or active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The manager this screen belongs to, set by ScreenManager.AddScreen.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        /// <summary>
        /// The player whose input this screen takes, or null to accept input from any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public virtual void LoadContent() { }

        /// <summary>
        /// Unload content for the screen.
        /// </summary>
        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs the transition logic. Called every frame whatever the screen's state; HandleInput
        /// is called only for the screen that has the focus.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                // An exiting screen transitions off and is removed once the transition ends.
                screenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen transitions off and stays hidden.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen transitions on and becomes active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    screenState = ScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Moves the transition position towards 0 (direction -1) or 1 (direction 1). Returns true
        /// while the transition is still running, false once it has reached its end.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
            {
                transitionDelta = 1;
            }
            else
            {
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }

            transitionPosition += transitionDelta * direction;

            if ((direction < 0 && transitionPosition <= 0) ||
                (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles input. Called only when the screen is active and has the focus.
        /// </summary>
        public virtual void HandleInput(InputState input, GameTime gameTime) { }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tells the screen to go away. With no transition-off time the screen is removed at once;
        /// otherwise it transitions off and Update removes it at the end.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                isExiting = true;
            }
        }

        #endregion
    }
}
