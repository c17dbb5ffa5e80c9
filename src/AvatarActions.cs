/*
 * Pairs an avatar animation preset with one of four mood categories; the constructor stores both
 * in public fields that callers can later change.
 */
using Microsoft.Xna.Framework.GamerServices;


namespace AvatarQuiz
{
    public class AvatarActions
    {
        public enum ActionType
        {
            Happy,
            Sad,
            Stand,
            Bored
        }

        public ActionType AnimationActionType;

        public AvatarAnimationPreset AvatarAnimation;

        public AvatarActions(AvatarAnimationPreset animation, ActionType type)
        {
            AnimationActionType = type;
            AvatarAnimation = animation;

        }
    }
}
