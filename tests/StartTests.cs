/*
 * Checks that pressing Start on a pad other than the first, at the continue prompt, leads to the
 * main menu listing Play and Exit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarQuiz.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOnAnyPadReachesTheMainMenu()
        {
            using (GameHarness game = new GameHarness())
            {
                game.WaitFor("to continue");
                // Player three is used so the test does not pass only for the first pad.
                GamePad.Press(PlayerIndex.Three, Buttons.Start);
                game.WaitFor(Resources.MainMenu);
                Assert.Contains(Resources.Play + " [Yellow]", game.Screen);
                Assert.Contains(Resources.Exit, game.Screen);
            }
        }
    }
}
