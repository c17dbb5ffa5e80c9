/*
 * Tests the score, settings, button-layout and player-stats rules that the save and share jobs
 * rely on, using xUnit. Score lists, encodings and packets are built directly in memory. The
 * settings and stats tests go through a StorageDevice taken from the Guide's selector. The
 * constructor points the static StorageDevice.RootFolder at a fresh temp folder, so every
 * container opened in a test becomes a subfolder there. xUnit makes a new instance for each test,
 * so each test gets its own folder, and Dispose deletes it.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace AvatarQuiz.Tests
{
    /// <summary>
    /// The rules the sharing and saving jobs rest on: high score merging, the encodings of
    /// scores, settings and button layouts, and the files of settings and player stats.
    /// </summary>
    public class EncodingRuleTests : IDisposable
    {
        /// <summary>
        /// A new Guid in the name keeps one test's containers apart from another's.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "avatarquiz-rules-" + Guid.NewGuid().ToString("N"));
        readonly StorageDevice device;

        public EncodingRuleTests()
        {
            // This must be set before any container is opened, because OpenContainer combines the
            // static root with the title name on every call. The value stays set after the test
            // ends.
            StorageDevice.RootFolder = folder;
            // The device is fetched the way game code gets it: the Guide's Begin/End selector
            // pair, with no callback and no state.
            device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
        }

        public void Dispose()
        {
            // Only OpenContainer creates the folder, so tests that never open a container leave
            // nothing behind, and the recursive delete is skipped.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void AddScoreKeepsEachGamersBestHighestFirstUpToTheLimit()
        {
            HighscoreLists lists = new HighscoreLists();
            // One gamer adds 300, then 200, then 600. Only that gamer's best (600) is kept, so the
            // lists hold three gamers, not five scores.
            lists.AddScore(lists.BuildHighScore("Ann", 300, "3,0", "Normal"));
            lists.AddScore(lists.BuildHighScore("Bob", 500, "5,0", "Normal"));
            lists.AddScore(lists.BuildHighScore("Ann", 200, "2,1", "Normal"));
            lists.AddScore(lists.BuildHighScore("Cid", 400, "4,0", "Normal"));
            lists.AddScore(lists.BuildHighScore("Ann", 600, "6,0", "Normal"));

            // GetHighscores fills the array from the front and returns the count. With four slots
            // and three scores, the last slot stays null.
            Highscore[] space = new Highscore[4];
            Assert.Equal(3, lists.GetHighscores(space));
            Assert.Equal(new[] { "Ann 600", "Bob 500", "Cid 400" }, space.Take(3).Select(h => h.Gamer + " " + h.Score));
            Assert.Null(space[3]);
            // With a two-slot array, GetLocalHighscores stops at capacity and returns the top two.
            space = new Highscore[2];
            Assert.Equal(2, lists.GetLocalHighscores(space));
            Assert.Equal(new[] { "Ann", "Bob" }, space.Select(h => h.Gamer));

            // 260 new gamers score 1000 to 1259. Both lists cap at 250, so the top entry is 1259
            // and the 250th is 1259 - 249 = 1010. The three earlier scores and the ten lowest new
            // ones drop out.
            for (int i = 0; i < 260; i++)
                lists.AddScore(lists.BuildHighScore("Gamer" + i, 1000 + i, "1,0", "Normal"));
            Assert.Equal(250, lists.AggregatedScores.Count);
            Assert.Equal(250, lists.LocalScores.Count);
            Assert.Equal(1259, lists.AggregatedScores[0].Score);
            Assert.Equal(1010, lists.LocalScores[249].Score);
        }

        [Fact]
        public void AggregateScoresTakesEachReceivedGamersBestOnce()
        {
            HighscoreLists lists = new HighscoreLists();
            lists.AddScore(lists.BuildHighScore("Ann", 300, "3,0", "Normal"));
            lists.AddScore(lists.BuildHighScore("Bob", 500, "5,0", "Normal"));
            // A record that fails to decode goes into the received list below and must not surface
            // in the aggregate.
            Highscore junk = new Highscore();
            junk.Decode("not a score");
            lists.ReceivedScores.Add(lists.BuildHighScore("Eve", 100, "1,0", "Normal"));
            lists.ReceivedScores.Add(lists.BuildHighScore("Ann", 700, "7,0", "Normal"));
            lists.ReceivedScores.Add(lists.BuildHighScore("Eve", 800, "8,0", "Normal"));
            lists.ReceivedScores.Add(lists.BuildHighScore("Bob", 400, "4,0", "Normal"));
            lists.ReceivedScores.Add(lists.BuildHighScore("", 900, "9,0", "Normal"));
            lists.ReceivedScores.Add(junk);

            // Worked case: the received 100 and 800 from one gamer merge to 800. A received 700
            // beats a local 300 and brings its own message "7,0". A received 400 loses to a local
            // 500. The empty gamer name and the junk record are dropped. The local list keeps only
            // what AddScore put there.
            lists.AggregateScores();

            Assert.Equal(new[] { "Eve 800 8,0", "Ann 700 7,0", "Bob 500 5,0" }, lists.AggregatedScores.Select(h => h.Gamer + " " + h.Score + " " + h.Message));
            Assert.Equal(new[] { "Bob 500", "Ann 300" }, lists.LocalScores.Select(h => h.Gamer + " " + h.Score));
        }

        [Theory]
        [InlineData("3,1", 75)]
        [InlineData("2,1", 66)]
        [InlineData("0,0", 0)]
        [InlineData("7", 0)]
        [InlineData(null, 0)]
        public void CalculatePercentGivesTheShareOfCorrectAnswers(string stats, int percent)
        {
            // The stats read as correct,incorrect. "3,1" is 3 of 4, giving 75. "2,1" is 2 of 3,
            // truncated to 66 rather than rounded. A zero total, a single field and null all give
            // 0.
            Assert.Equal(percent, new HighscoreLists().CalculatePercent(stats));
        }

        [Fact]
        public void HighscoreDecodesWhatItEncodes()
        {
            // The score is set after building to a value above the int range, so the round trip
            // must carry a 64-bit score; the expected value is a long literal.
            Highscore sent = new HighscoreLists().BuildHighScore("Player1", 0, "9,1", "Normal");
            sent.Score = 12345678901;
            Highscore received = new Highscore();

            Assert.True(received.Decode(sent.Encode()));

            Assert.Equal(sent.When, received.When);
            Assert.Equal(new object[] { "Player1", 12345678901L, "9,1", "Normal" },
                new object[] { received.Gamer, received.Score, received.Message, received.ScoreType });
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("yesterday;Ann;500;5,0;Normal")]
        [InlineData("633954240000000000;Ann;lots;5,0;Normal")]
        public void HighscoreRejectsBadRecords(string record)
        {
            // The records are semicolon-separated. A non-numeric first field or a non-numeric
            // score fails the whole decode, as do null and empty input.
            Assert.False(new Highscore().Decode(record));
        }

        [Fact]
        public void SettingsAndHighscoreReadBackFromAPacket()
        {
            Settings settings = new Settings { Width = 1280, Height = 720, SFXVolume = 35, MusicVolume = 80, RemoteVibrate = false,
                ButtonConfig = "A,B,X,Y", ButtonPositions = "1,2~3,4~5,6~7,8", AIActive = false };
            Highscore score = new HighscoreLists().BuildHighScore("Player2", 4200, "8,2", "Normal");
            // Both records go into one packet back to back, and they must be read in the same
            // order.
            PacketWriter writer = new PacketWriter();
            Assert.True(settings.Write(writer));
            Assert.True(score.Write(writer));
            // The writer is flushed before its MemoryStream is copied, and the reader's stream is
            // rewound, so reading starts at the first byte written.
            writer.Flush();
            PacketReader reader = new PacketReader();
            ((MemoryStream)writer.BaseStream).WriteTo(reader.BaseStream);
            reader.BaseStream.Position = 0;

            Settings settingsRead = new Settings();
            Highscore scoreRead = new Highscore();
            Assert.True(settingsRead.Read(reader));
            Assert.True(scoreRead.Read(reader));

            Assert.Equal(settings.Encode(), settingsRead.Encode());
            Assert.Equal(score.Encode(), scoreRead.Encode());
            // Position equal to Length shows the two Reads consumed exactly the bytes written, no
            // more and no fewer.
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
        }

        [Fact]
        public void SettingsLoadWhatWasSavedAndDefaultsOtherwise()
        {
            Settings saved = new Settings { Width = 1280, Height = 720, SFXVolume = 35, MusicVolume = 80, RemoteVibrate = false,
                ButtonConfig = "A,B,X,Y", AIActive = false };
            // Save and Load use the same container title, so Load finds the file Save wrote.
            saved.Save(device, "Saved");
            Settings loaded = new Settings();
            loaded.Load(device, "Saved");
            Assert.True(loaded.Loaded);
            Assert.Equal(saved.Encode(), loaded.Encode());

            string defaults = new Settings().Encode();
            Settings missing = new Settings();
            // Opening a container with no settings file leaves Loaded false and every field at its
            // default.
            missing.Load(device, "Missing");
            Assert.False(missing.Loaded);
            Assert.Equal(defaults, missing.Encode());

            // A garbage first line and a non-numeric width in settings.dat must also leave every
            // field at its default. Loaded is not checked in this case.
            File.WriteAllText(Path.Combine(device.OpenContainer("Corrupt").Path, "settings.dat"),
                "garbage\nloud;720;35;80;False;A,B,X,Y;1,2~3,4~5,6~7,8;False\n");
            Settings corrupt = new Settings();
            corrupt.Load(device, "Corrupt");
            Assert.Equal(defaults, corrupt.Encode());
        }

        [Fact]
        public void ButtonConfigTakesEachAnswerButtonOnceInPressOrder()
        {
            ButtonConfig config = new ButtonConfig();
            config.Initialize();
            InputState input = new InputState();
            // Y is pressed twice, but the repeat is ignored, so the order holds four distinct
            // buttons in first-press order.
            foreach (Buttons button in new[] { Buttons.Y, Buttons.X, Buttons.Y, Buttons.A, Buttons.B })
                Press(config, input, button);
            Assert.Equal("Y,X,A,B", config.EncodeButtons());
            Assert.Equal(new Vector2(50, 0), config.GetButtonPosition(Buttons.X));

            // After two shoulder presses, Y and X remain and B refills the third slot. An empty
            // slot encodes as 0.
            Press(config, input, Buttons.LeftShoulder);
            Press(config, input, Buttons.LeftShoulder);
            Press(config, input, Buttons.B);
            Assert.Equal("Y,X,B,0", config.EncodeButtons());
            // Start empties every slot.
            Press(config, input, Buttons.Start);
            Assert.Equal("0,0,0,0", config.EncodeButtons());

            Settings defaults = new Settings();
            // Feeding the default Settings strings back in must reproduce them exactly, including
            // the positions.
            config.SetButtonOrder(defaults.ButtonConfig);
            config.SetButtonPositions(defaults.ButtonPositions);
            Assert.Equal(defaults.ButtonConfig, config.EncodeButtons());
            Assert.Equal(defaults.ButtonPositions, config.EncodePositions());
            Assert.Equal(new Vector2(535, 605), config.GetButtonPosition(Buttons.A));
        }

        static void Press(ButtonConfig config, InputState input, Buttons button)
        {
            // The config only reacts to presses, not to elapsed time, so a zero GameTime is enough
            // here.
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero);
            // Each press is a frame with the button down followed by a frame with it up. Both pass
            // through InputState.Update and then config.Update, so the next press of the same
            // button is a fresh transition.
            GamePad.SetState(PlayerIndex.Two, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button));
            input.Update(frame);
            config.Update(input, PlayerIndex.Two, frame);
            GamePad.SetState(PlayerIndex.Two, new GamePadState());
            input.Update(frame);
            config.Update(input, PlayerIndex.Two, frame);
        }

        [Fact]
        public void PlayerStatsAddUpPerGamerAndReadBackHighestFirst()
        {
            PlayerStats stats = new PlayerStats();
            // Records with the same gamer tag add up. The 100 and 250 give 350, correct answers 1
            // + 2 = 3, incorrect 1 + 1 = 2.
            stats.Update(new Record { GamerTag = "Ann", LifeTimeScore = 100, Correct = 1, Incorrect = 1 });
            stats.Update(new Record { GamerTag = "Bob", LifeTimeScore = 300, Correct = 3, Incorrect = 0 });
            stats.Update(new Record { GamerTag = "Ann", LifeTimeScore = 250, Correct = 2, Incorrect = 1 });
            stats.WriteFile("playerstats.dat", device, "Stats");

            PlayerStats read = new PlayerStats();
            read.ReadFile("playerstats.dat", device, "Stats");
            // The file reads back highest lifetime score first: 350 ahead of 300.
            Assert.Equal(new[] { "Ann,350,3,2", "Bob,300,3,0" }, read.Records.Select(Line));

            // A shorter list written over the file is all that reads back.
            PlayerStats fewer = new PlayerStats();
            fewer.Update(new Record { GamerTag = "Cid", LifeTimeScore = 9999, Correct = 3, Incorrect = 2 });
            fewer.WriteFile("playerstats.dat", device, "Stats");
            read.ReadFile("playerstats.dat", device, "Stats");
            Assert.Equal(new[] { "Cid,9999,3,2" }, read.Records.Select(Line));

            // Reading from a container that has no stats file leaves the records that were already
            // loaded.
            read.ReadFile("playerstats.dat", device, "NoStats");
            Assert.Equal(new[] { "Cid,9999,3,2" }, read.Records.Select(Line));

            // The same through the XML Save and Load.
            stats.Save("playerstats.xml", device, "Stats");
            fewer.Save("playerstats.xml", device, "Stats");
            read.Load("playerstats.xml", device, "Stats");
            Assert.Equal(new[] { "Cid,9999,3,2" }, read.Records.Select(Line));
        }

        static string Line(Record record)
        {
            // Joins the four fields with commas so a whole record compares as one string.
            return record.GamerTag + "," + record.LifeTimeScore + "," + record.Correct + "," + record.Incorrect;
        }
    }
}
