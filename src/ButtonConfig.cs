/*
 * Lets a player assign the face buttons A, B, X and Y to four ordered slots, each paired with a
 * screen offset, and converts both the order and the offsets to text and back. Update reads new
 * presses from an InputState: a face button fills the next empty slot, LeftShoulder clears the
 * last filled slot and Start clears them all. GetButtonPosition then maps a button to its slot's
 * offset. Each Set method parses the format its matching Encode method writes.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace AvatarQuiz
{
    public class ButtonConfig
    {
        /// <summary>
        /// Assigned buttons in slot order. The zero value default(Buttons) marks an empty slot, and
        /// Update relies on filled slots sitting before empty ones.
        /// </summary>
        Buttons[] buttons = new Buttons[4];
        /// <summary>
        /// Offset for each slot, at the same index as in buttons.
        /// </summary>
        Vector2[] buttonPositions = new Vector2[4];

        public void Initialize()
        {
            // Lays the slots out as a 2x2 grid with 50 units between neighbours. EncodePositions
            // on this layout gives 0,0~50,0~0,50~50,50.
            buttonPositions[0] = new Vector2(0f, 0f);
            buttonPositions[1] = new Vector2(50f, 0f);
            buttonPositions[2] = new Vector2(0f, 50f);
            buttonPositions[3] = new Vector2(50f, 50f);
        }

        public void Update(InputState input, PlayerIndex playerIndex, GameTime gameTime)
        {
            // The count of non-empty slots is the index of the next free one. For example, two
            // assigned buttons send the next press to slot 2. This holds only while the filled
            // slots come first.
            int numberOfButtons = 0;

            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] != default(Buttons))
                {
                    numberOfButtons++;
                }
            }

            PlayerIndex pi;

            if (numberOfButtons < buttons.Length)
            {
                // Update never adds a button that is already in a slot.
                if (input.IsNewButtonPress(Buttons.A, playerIndex, out pi) && !CheckButton(Buttons.A))
                {
                    buttons[numberOfButtons] = Buttons.A;
                }

                if (input.IsNewButtonPress(Buttons.B, playerIndex, out pi) && !CheckButton(Buttons.B))
                {
                    buttons[numberOfButtons] = Buttons.B;
                }

                if (input.IsNewButtonPress(Buttons.X, playerIndex, out pi) && !CheckButton(Buttons.X))
                {
                    buttons[numberOfButtons] = Buttons.X;
                }

                if (input.IsNewButtonPress(Buttons.Y, playerIndex, out pi) && !CheckButton(Buttons.Y))
                {
                    buttons[numberOfButtons] = Buttons.Y;
                }
            }

            // Clears the most recently filled slot. With three assigned it empties slot 2, and it
            // does nothing when no slot is filled.
            if (input.IsNewButtonPress(Buttons.LeftShoulder, playerIndex, out pi) && numberOfButtons > 0)
            {
                buttons[numberOfButtons - 1] = default(Buttons);
            }

            if (input.IsNewButtonPress(Buttons.Start, playerIndex, out pi))
            {
                for(int i = 0; i < buttons.Length; i++)
                {
                    buttons[i] = default(Buttons);
                }
            }
        }

        private bool CheckButton(Buttons button)
        {
            for(int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == button)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the slot holding the button and returns that slot's offset. An unassigned button
        /// yields Vector2.Zero, the same value slot 0 has after Initialize, so the result alone
        /// does not tell the two apart.
        /// </summary>
        public Vector2 GetButtonPosition(Buttons button)
        {
            for(int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == button)
                {
                    return buttonPositions[i];
                }
            }
            return Vector2.Zero;
        }

        public void SetButtonOrder(string btn)
        {
            // Expects at least four comma-separated names. Fewer throw IndexOutOfRangeException,
            // and extra names are ignored. Slots are overwritten in order with no duplicate check.
            string[] btns = btn.Split(',');

            buttons[0] = StringToButton(btns[0]);
            buttons[1] = StringToButton(btns[1]);
            buttons[2] = StringToButton(btns[2]);
            buttons[3] = StringToButton(btns[3]);
        }

        public string EncodeButtons()
        {
            // Empty slots print as 0 because the zero enum value has no name, giving text such as
            // A,X,0,0.
            string s = string.Format("{0},{1},{2},{3}", buttons[0].ToString(), buttons[1].ToString(), buttons[2].ToString(), buttons[3].ToString());
            return s;
        }

        private Buttons StringToButton(string button)
        {
            switch (button)
            {
                case "A":
                    return Buttons.A;
                case "B":
                    return Buttons.B;
                case "X":
                    return Buttons.X;
                case "Y":
                    return Buttons.Y;
                case "0":
                    return default(Buttons);
            }
            // An empty slot, encoded as "0", stays empty. Any other text becomes A.
            return Buttons.A;
        }

        public void SetButtonPositions(string pos)
        {
            // Slots are split on '~' and each slot's X and Y on ','. For example,
            // 0,0~50,0~0,50~50,50 restores the Initialize layout. Fewer than four slots, or a slot
            // without two numbers, throws.
            string[] btnPos = pos.Split('~');

            buttonPositions[0] = StringToVector2(btnPos[0]);
            buttonPositions[1] = StringToVector2(btnPos[1]);
            buttonPositions[2] = StringToVector2(btnPos[2]);
            buttonPositions[3] = StringToVector2(btnPos[3]);
        }

        public string EncodePositions()
        {
            // Writes the format that SetButtonPositions parses.
            string s = string.Format("{0},{1}~{2},{3}~{4},{5}~{6},{7}", 
                    buttonPositions[0].X.ToString(), buttonPositions[0].Y.ToString(), 
                    buttonPositions[1].X.ToString(), buttonPositions[1].Y.ToString(), 
                    buttonPositions[2].X.ToString(), buttonPositions[2].Y.ToString(), 
                    buttonPositions[3].X.ToString(), buttonPositions[3].Y.ToString()
                );
            return s;
        }

        private Vector2 StringToVector2(string position)
        {
            string[] s = position.Split(',');
            return new Vector2(float.Parse(s[0]), float.Parse(s[1]));
        }
    }
}
