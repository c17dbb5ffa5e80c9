using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarQuiz
{
    /// <summary>
    /// An animated clock meant for watching time decrease for user
    /// </summary>
    public class Clock
    {

        #region Fields

        /// <summary>
        /// 6° per second is 360° per 60 s, one full turn a minute.
        /// </summary>
        const float DEGREECHANGE = 6f;
        const float DEGREEOFFSET = 180f;

        // Texture for the clock face, and hand
        Texture2D face, hand, shadow;

        Vector2 faceOrigin, handOrigin, shadowOrigin;
        Vector2 position;

        float handRotation;

        Vector2 SHADOWOFFSET = new Vector2(2, 0);

        float startTimer;

        public bool IsRunning;
        #endregion

        #region Properties
        //property to access the handRotation
        public float HandRotation
        {
            get { return handRotation; }
            // Setting this bypasses startTimer. Reset puts the hand back at the startTimer angle.
            set { handRotation = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of the clock class
        /// </summary>
        /// <param name="face">Layerd face of the clock, used as dragger as well</param>
        /// <param name="hand">Layered clockhand texture</param>
        /// <param name="shadow">Layered texture for the shadow</param>
        /// <param name="position">Position to show the clock in the screen</param>
        public Clock(Texture2D face, Texture2D hand, Texture2D shadow,
            Vector2 position, float startTimer)
        {
            //Load textures and position for clock
            this.face = face;
            this.hand = hand;
            this.shadow = shadow;
            this.position = position;
            this.startTimer = startTimer;

            // Only sets handRotation, so it does not depend on the origins computed below.
            SetCorrectStartAngle();

            //Calculate textures orgins
            faceOrigin = new Vector2(face.Width / 2, face.Height / 2);
            // The hand pivots at its horizontal centre and 0.1 × its width down from the top. For
            // example, a 20 px wide hand pivots 2 px below its top edge.
            handOrigin = new Vector2(hand.Width / 2, hand.Width * 0.1f);
            shadowOrigin = new Vector2(shadow.Width / 2, shadow.Width * 0.1f);
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Update method. Since the clock is an animated item, it has an update method
        /// identical to that of the screens basic update.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {

            if (IsRunning)
            {
                // The angle falls continuously rather than in one-second steps, by 3° for a 0.5 s
                // frame. It never wraps or stops at zero; only Stop halts it.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                //rotate the clock to make it "tick"
                //The clock hand shall make a complete circular rotation every minute:
                //(6 degrees per second)
                handRotation -= MathHelper.ToRadians(DEGREECHANGE * elapsed);
            }
        }


        /// <summary>
        /// Draws clock with the proper texture and information
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //draw each layer
            spriteBatch.Draw(face, position, null, Color.White, 0,
                faceOrigin, 1.0f, SpriteEffects.None, 0f);
            // The shadow sits 2 px right and is drawn between face and hand, so the hand covers it
            // when the batch keeps call order.
            spriteBatch.Draw(shadow, position + SHADOWOFFSET, null, Color.White, handRotation,
                shadowOrigin, 1.0f, SpriteEffects.None, 0f);
            spriteBatch.Draw(hand, position, null, Color.White, handRotation,
                handOrigin, 1.0f, SpriteEffects.None, 0f);
        }
        #endregion

        /// <summary>
        /// Angle = 6 × startTimer + 180 degrees. For example, 10 gives 240°.
        /// </summary>
        private void SetCorrectStartAngle()
        {
            //Where is the hand now?
            handRotation = MathHelper.ToRadians(DEGREECHANGE * startTimer + DEGREEOFFSET);
        }

        /// <summary>
        /// The hand jumps to the new angle at once, even while running.
        /// </summary>
        public void ChangeStartTimer(float newTime)
        {
            startTimer = newTime;
            SetCorrectStartAngle();
        }

        /// <summary>
        /// Leaves IsRunning unchanged, so a running clock keeps ticking from the start angle.
        /// </summary>
        public void Reset()
        {
            SetCorrectStartAngle();
        }
        public void Start()
        {
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

    }
}
