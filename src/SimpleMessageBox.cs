/*
 * Turns the Guide's asynchronous message box into a polling call. The first call opens the box,
 * and later calls return null until a button index arrives. That index is returned once, and then
 * the state resets.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System;

namespace AvatarQuiz
{
    public static class SimpleMessageBox
    {
        static int? dialogResult = null;
        public static bool Showing { get; set; }

        public static int? ShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon)
        {
            // While any Guide UI is visible, the call changes nothing and returns null.
            if (Guide.IsVisible)
                return null;

            if (dialogResult.HasValue)
            {
                int? result = dialogResult;
                dialogResult = null;
                Showing = false;
                return result;
            }
            else if (Showing == false)
            {
                Showing = true;
                Guide.BeginShowMessageBox(title, text, buttons, focusButton, icon, MessageBoxEnd, null);
            }
            return null;
        }

        /// <summary>
        /// Runs when the Guide box closes. A null result, meaning no button was chosen, clears
        /// Showing so the next poll opens the box again.
        /// </summary>
        private static void MessageBoxEnd(IAsyncResult result)
        {
            dialogResult = Guide.EndShowMessageBox(result);
            if (!dialogResult.HasValue)
            {
                dialogResult = null;
                Showing = false;
            }
        }
    }
}
