/*
 * Declares a drawable, updateable interface for showing formatted messages, and the four states a
 * screen moves through: transitioning on, active, transitioning off and hidden.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarQuiz
{
    interface IMessageDisplay : IDrawable, IUpdateable
    {
        void ShowMessage(String message, params Object[] parameters);
    }

    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
