using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarQuiz.Tests
{
    /// <summary>
    /// Jobs 14 and 15: high scores shared between two consoles (two HighScoreComponents in this
    /// one process), and accepting an invite.
    /// </summary>
    public class SharingJobTests
    {
        [Fact]
        public void ConsolesShareHighScoresOnlyWhenPaid()
        {
            ForgetEarlierGames();
            using (GameHarness game = new GameHarness(true))
            {
                Guide.SignIn(PlayerIndex.One);
                game.ToMainMenu();
                HighScoreComponent host = game.Game.Components.OfType<HighScoreComponent>().Single();
                ScreenManager screens = game.Manager;
                // A trial may not host: the privilege error leaves the component without a session.
                Assert.Null(host.NetworkSession);

                Guide.SimulateTrialMode = false;
                game.Frames(1);
                Assert.True(host.NetworkSession.IsHost);
                host.AddScore(host.HighscoreLists.BuildHighScore("Host", 500, "5,5", "Normal"));

                // The other console: its own save title, AvatarQuizGame's session properties (game
                // mode and skill level Normal). It hosts first; 90 s later it turns to searching.
                NetworkSessionProperties properties = new NetworkSessionProperties();
                properties[0] = 3;
                properties[1] = 3;
                // Nothing listens to its HighscoresChanged.
                HighScoreComponent other = new HighScoreComponent(game.Game, properties, "OtherConsole");
                other.Update(Elapsed(1 / 60f));
                other.AddScore(other.HighscoreLists.BuildHighScore("Guest", 900, "9,1", "Normal"));
                other.Update(Elapsed(90));
                Assert.Null(other.NetworkSession);
                // A search that runs out in a frame that is due to find turns back to hosting.
                other.Update(Elapsed(61));
                other.Update(Elapsed(1 / 60f));
                Assert.True(other.NetworkSession.IsHost);
                other.Update(Elapsed(90));
                Assert.Null(other.NetworkSession);
                game.Game.Components.Add(other);

                // Five seconds on it finds the host, joins and sends; the host merges and leaves.
                for (int frame = 0; frame < 600 && !screens.HighScoresGlobal.Contains("Guest"); frame++)
                    game.Frames(1);
                const string merged = "1. Guest - 900 (90% Correct)\n2. Host - 500 (50% Correct)\n";
                Assert.Equal(merged, screens.HighScoresGlobal);
                Assert.Null(host.NetworkSession);
                game.Frames(1);

                // A restart finds the merged list saved, each gamer once, also after a new score.
                using (GameHarness restarted = new GameHarness(game.SaveFolder, false))
                {
                    HighScoreComponent reloaded = restarted.Game.Components.OfType<HighScoreComponent>().Single();
                    restarted.Frames(3);
                    reloaded.AddScore(reloaded.HighscoreLists.BuildHighScore("Host", 100, "1,9", "Normal"));
                    restarted.Frames(1);
                    Assert.Equal(merged, restarted.Manager.HighScoresGlobal);
                }
            }
        }

        [Fact]
        public void AcceptedInviteJoinsTheSessionOrExplainsWhyNot()
        {
            ForgetEarlierGames();
            using (GameHarness game = new GameHarness(true))
            {
                game.ToMainMenu();
                ScreenManager screens = game.Manager;
                Guide.SimulateTrialMode = false;
                SignedInGamer gamer = Guide.SignIn(PlayerIndex.One);
                NetworkSession hosted = NetworkSession.EndCreate(
                    NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch, 1, 2, 0, null, null, null));

                // In trial mode the main menu comes back with the reason over it.
                Guide.SimulateTrialMode = true;
                NetworkSession.SimulateInviteAccepted(gamer, hosted);
                game.WaitFor(Resources.ErrorTrialMode);
                Assert.Contains(Resources.MainMenu, game.Screen);
                game.Press(PlayerIndex.One, Buttons.A);
                Assert.DoesNotContain(Resources.ErrorTrialMode, game.Screen);
                Assert.Single(hosted.AllGamers);

                // Paid, the game joins the session and keeps it as a service.
                Guide.SimulateTrialMode = false;
                NetworkSession.SimulateInviteAccepted(gamer, hosted);
                game.WaitFor(string.Format(Resources.MessageGamerJoined, "Player1"));
                game.WaitFor(Resources.MainMenu);
                Assert.Equal(2, hosted.AllGamers.Count);
                Assert.NotNull(game.Game.Services.GetService(typeof(NetworkSession)));

                // Leaving asks first; Yes leaves, back to the main menu.
                NetworkSessionComponent.LeaveSession(screens, PlayerIndex.One);
                game.WaitFor(Resources.ConfirmLeaveSession);
                game.Press(PlayerIndex.One, Buttons.A);
                game.WaitFor(Resources.MainMenu);
                Assert.DoesNotContain(Resources.ConfirmLeaveSession, game.Screen);
                Assert.Single(hosted.AllGamers);
                Assert.Null(game.Game.Services.GetService(typeof(NetworkSession)));
                hosted.Dispose();
            }
        }

        static GameTime Elapsed(float seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds), TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// The stand-in's sessions and invite handlers are process-wide: ends the sessions that
        /// earlier tests' games still host and drops their games' invite handlers.
        /// </summary>
        static void ForgetEarlierGames()
        {
            BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            List<NetworkSession> hosted = (List<NetworkSession>)typeof(NetworkSession).GetField("hostedSessions", statics).GetValue(null);
            foreach (NetworkSession session in hosted.ToArray())
                session.Dispose();
            typeof(NetworkSession).GetField("InviteAccepted", statics).SetValue(null, null);
        }
    }
}
