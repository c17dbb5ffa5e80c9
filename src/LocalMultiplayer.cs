/*
 * Runs a local quiz show in a 3D studio for up to four contestants: human signed-in gamers first,
 * then computer players, all sharing slots 0 to 3 for positions, scores and icons. LoadContent
 * builds the scene, creates the avatars and AI players, and blocks until the avatars finish
 * loading. Update then drives the show as a state machine keyed on currentCameraOn plus a set of
 * flags and elapsed-time counters, moving through question display, timed answering, pre-marking,
 * marking, the between-question prompt, a one-off mid-game advert and the end-of-game standings.
 * HandleInput locks answers and advances the show when A is pressed, and Draw picks the studio or
 * audience scene from the same camera state. Each human's AvatarDude is kept in SignedInGamer.Tag
 * and the computer players in aiPlayers, and UnloadContent saves player statistics and returns
 * used questions to the pool when it runs low.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace AvatarQuiz
{
    /// <summary>
    /// This screen implements the local multiplayer quiz game logic.
    /// </summary>
    class LocalMultiplayer : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created once in LoadContent and emptied by content.Unload in UnloadContent, so every
        /// asset loaded through it is tied to this screen's lifetime.
        /// </summary>
        ContentManager content;
        
        SpriteFont calibri70;
        SpriteFont calibri60;
        SpriteFont calibri50;
        SpriteFont calibri28;
        SpriteFont calibri24;
        SpriteFont calibri22;
        SpriteFont calibri10;
        


        Model studioModel;
        Model lecternsModel;
        Model tick;
        Model cross;
        Model padlock;
        Model multiplierModelRed;
        Model multiplierModelGreen;
        Model questionMark;
        Model aButton;
        Model bButton;
        Model xButton;
        Model yButton;

        /// <summary>
        /// Main state of the show. Audience runs and draws the audience scene; Players, Advert,
        /// BetweenQuestions and Splash all run and draw the studio scene. Most transitions in
        /// Update and HandleInput are made by assigning this field, and starting on Audience makes
        /// the welcome sequence play first.
        /// </summary>
        CameraOn currentCameraOn = CameraOn.Audience;

        List<Object3D> lightingRig = new List<Object3D>();
        List<Object3D> standingLamp = new List<Object3D>();
        List<Object3D> studioLights = new List<Object3D>();
        List<Object3D> audienceLights = new List<Object3D>();

        Object3D crewFloor = new Object3D();
        Object3D studioStreamer = new Object3D();
        Object3D audienceStreamer = new Object3D();

        /// <summary>
        /// Shared by the studio and lectern models so that their meshes line up; both are drawn at
        /// scale 1, so this offset is used unscaled even though DrawModel multiplies positions by
        /// the scale.
        /// </summary>
        Vector3 studioPosition = new Vector3(0, 5, 0);
        Vector3 studioRotation = Vector3.Zero;
        Vector3 modelRotation;

        Camera3D screenCamera = new Camera3D();
        Camera3D mainCamera = new Camera3D();
        Camera3D closeCamera = new Camera3D();
        Camera3D startCamera = new Camera3D();
        Camera3D endCamera = new Camera3D();

        /// <summary>
        /// currentCamera supplies the view matrix for every model. Update moves its position and
        /// look-at target toward targetCamera by 0.1 units per frame, so a scene change only needs
        /// to assign targetCamera.
        /// </summary>
        Camera3D currentCamera = new Camera3D();
        Camera3D targetCamera = new Camera3D();
        Vector3 cameraDirection = Vector3.Zero;
        Vector3 cameraRotation = Vector3.Zero;

        /// <summary>
        /// The position given here is replaced in LoadAssets, which also gives the host its own
        /// description, renderer and rotation.
        /// </summary>
        AvatarDude showHost = new AvatarDude("ShowHost", new Vector3(0.8123162f, 1.176513f, 0.9475235f));

        CameraDude cameraDude1 = new CameraDude();
        CameraDude cameraDude2 = new CameraDude();
        CameraDude cameraDude3 = new CameraDude();
        

        float aspectRatio;

        Random random = new Random();

        /// <summary>
        /// Passed to Update and Draw of human avatars only; computer players are always updated and
        /// drawn with false, matching their use of SetNoBlendingAnimation.
        /// </summary>
        bool useAnimationBlending = true;

        /// <summary>
        /// Ten digit models loaded in order, so numbers[d] is the model for digit d; DrawScore
        /// indexes it with each digit of a score.
        /// </summary>
        List<Model> numbers = new List<Model>();

        Vector3 avatarRotation = new Vector3(0, 3f, 0);

        /// <summary>
        /// showConsole draws the question console and its clock. It is set when a question is
        /// fetched and cleared when the between-question pause starts or the game ends.
        /// </summary>
        bool showConsole = false;
        bool gameOver = false;
        /// <summary>
        /// Set by Draw once the final standings have been rendered onto the studio screen. Update
        /// waits for it before starting the end sequence, so the end sequence depends on Draw
        /// having run at least once after the game ended.
        /// </summary>
        bool scoreScreenSet = false;
        bool normalMainScreen = true;

        /// <summary>
        /// Text of the current question and its four answers. Answers map to buttons A, B, X and Y
        /// in the order 1 to 4, and contestants are marked by comparing their CurrentAnswer string
        /// with correctAnswer. An empty currentQuestion means no question has been fetched yet.
        /// </summary>
        string currentQuestion = "";
        string currentAnswer1 = "";
        string currentAnswer2 = "";
        string currentAnswer3 = "";
        string currentAnswer4 = "";
        string correctAnswer = "";

        /// <summary>
        /// Spin angle of the leading-score indicator, advanced by one degree on each studio Update
        /// frame.
        /// </summary>
        Vector3 leadingModelRotation = Vector3.Zero;

        Texture2D gradient;
        Texture2D aTex;
        Texture2D bTex;
        Texture2D xTex;
        Texture2D yTex;
        Texture2D console;

        /// <summary>
        /// X and Z of each slot's status icon; Y is worked out each frame from the avatar's height.
        /// DrawModel multiplies the translation by the 0.1 icon scale, so a Z of 91.2 ends up near
        /// 9.1 in world space.
        /// </summary>
        Vector3 p1Status = new Vector3(-43.56415f, -12.89585f, 91.19918f);
        Vector3 p2Status = new Vector3(-17.06656f, -12.89585f, 91.19918f);
        Vector3 p3Status = new Vector3(14.87124f, -12.89585f, 91.19918f);
        Vector3 p4Status = new Vector3(44.58928f, -12.89585f, 91.19918f);

        /// <summary>
        /// qTexture becomes the final standings texture and hTexture the question-count panel; Draw
        /// swaps both onto model effects.
        /// </summary>
        Texture2D qTexture;
        Texture2D hTexture;

        /// <summary>
        /// mainScreenTexture is shown on the studio screen before the advert has played and
        /// mainScreenAdTexture after it.
        /// </summary>
        Texture2D mainScreenTexture;
        Texture2D mainScreenAQTexture;
        Texture2D mainScreenAdTexture;

        /// <summary>
        /// Four sponsor videos; the advert plays one picked with random.Next(4).
        /// </summary>
        Video[] videoFiles = new Video[4];

        /// <summary>
        /// nextQuestion is set by an A press at the between-question prompt and cleared by
        /// GetNewQuestion; a new question is fetched only while it is set. endOfQuestionPause
        /// covers the time from PreMarkAnswers until Update moves past the marked answers.
        /// </summary>
        bool nextQuestion;
        bool endOfQuestionPause = false;
        bool whistlePlayed = false;
        bool avatarsLoaded = false;

        /// <summary>
        /// Seconds left to answer. It starts at 0, so the timeLeft &lt; 0 block in Update stays
        /// idle until a question has run. GetNewQuestion sets it to TIMERTIME, Update subtracts
        /// frame time while the clock runs, and it is forced to -0.1 once every contestant has
        /// locked in.
        /// </summary>
        double timeLeft;
        Clock clock;

        /// <summary>
        /// elapsedAvatarLoadTime counts the blocking wait in LoadContent, and endofGameTimeElapsed
        /// counts the pause after marking before the last question ends the game.
        /// waitForAnswerElapsed counts the gap between pre-marking and marking, and
        /// elapsedSinceLastAnswer is the time computer players compare with their AnswerIn.
        /// </summary>
        float elapsedAvatarLoadTime = 0f;
        float endofGameTimeElapsed = 0f;
        float waitForAnswerElapsed = 0;
        float elapsedSinceLastAnswer = 0;

        /// <summary>
        /// currentQuestionNumber is incremented at the start of GetNewQuestion, so it reads 1
        /// during the first question and equals numQuestions during the last.
        /// </summary>
        int currentQuestionNumber;
        int numQuestions;
        float elapsedQuestionPause;
        /// <summary>
        /// betweenQuestionPause is flipped rather than assigned. It flips once when a question ends
        /// and once when the next one is fetched, so it is true between questions.
        /// </summary>
        bool betweenQuestionPause;

        const int ADDSCORE = 100;
        /// <summary>
        /// A correct answer is worth (int)(100 / TIMERTIME * timeLeft) at the moment of locking in;
        /// with 9 seconds left that is (int)(8.33 * 9) = 75. SPECIALBONUS is added at every marking
        /// while a contestant's streak is at least SPECIALBONUSCOUNT, so the fifth correct answer
        /// in a row and each one after it earns 100 extra.
        /// </summary>
        const int SPECIALBONUS = 100;
        const int SPECIALBONUSCOUNT = 5;
        const double TIMERTIME = 12;
        const float TIMEBETWEENQUESTIONS = 3.5f;
        /// <summary>
        /// Distance below which the easing camera snaps to its target instead of stepping another
        /// 0.1 units.
        /// </summary>
        const float CAMERACLOSEENOUGHDISTANCE = 0.25f;
        const int NUMPARTICLES = 100;
        /// <summary>
        /// The studio screen and lectern panel effects are found by the size of their current
        /// texture. Any texture assigned to them must therefore have these dimensions for the next
        /// swap to find that effect again. The render targets are created at these sizes, which
        /// keeps them matchable.
        /// </summary>
        const int MAINSCREENWIDTH = 768;
        const int MAINSCREENHEIGHT = 576;
        const int HOSTSCREENWIDTH = 100;
        const int HOSTSCREENHEIGHT = 60;
        /// <summary>
        /// Cap on the blocking avatar wait in LoadContent: at 0.25 seconds per pass, 10 seconds is
        /// at most 40 passes of a 250 ms sleep.
        /// </summary>
        const float MAXAVATARLOADTIME = 10f;
        const float ENDOFGAMEPAUSE = 6f;
        const float TIMEBEFOREANSWER = 3f;
        /// <summary>
        /// The mid-game advert plays only when numQuestions is at least this many.
        /// </summary>
        const int ADVERTSHOWN = 20;
        /// <summary>
        /// Computer player i aims for the target level minus 5 * i, and UpdateAI never lets the
        /// target fall below MINAI.
        /// </summary>
        const float AIDIFFERENCE = 5;
        const float MINAI = 60;
        const float AUDIENCEVISIBLEFOR = 5f;
        /// <summary>
        /// PRESSAPAUSE delays acceptance of the between-question A press. The other durations are
        /// in seconds and gate the phases of Update.
        /// </summary>
        const float PRESSAPAUSE = 2f;
        const float TIMETILLVIDEO = 5.5f;
        const float WELCOMEPAUSE = 3.5f;
        const float SHOWANSWERSPAUSE = 4;
        const float SHOWSCORESFOR = 4;
        const float SHOWPLAYERSFOR = 8;
        const float SHOWAUDIENCEFOR = 4;
        const float DISPLAYQUESTIONFOR = 4;
        const float MOVETOADD = 2;

        /// <summary>
        /// Per-slot positions, indexed 0 to 3 with humans first. DrawModel multiplies the
        /// translation by the scale too, so these large numbers shrink: a score Z of 202.7 at scale
        /// 0.06 lands near 12.2, and a multiplier Z of 813.2 at scale 0.015 also lands near 12.2.
        /// The arrays have four entries, so humans plus computer players must total at most four.
        /// </summary>
        Vector3[] scorePositions;
        Vector3[] multiplierPositions;

        List<Model> particleModels = new List<Model>();

        /// <summary>
        /// Footballs released in MarkAnswers for long streaks; they are updated in the studio
        /// branch of Update and drawn in Draw.
        /// </summary>
        Particles3D particles = new Particles3D();
        Vector3[] particlePositions;

        Vector3[] leadingIndicatorPositions;

        Vector2 consolePosition;

        Texture2D tempTex;
        Texture2D tempTex1;
        Texture2D tempTex2;
        Texture2D tempTex3;

        /// <summary>
        /// playerScores holds the final standings, filled and sorted highest first once when the
        /// game ends. gamerTags lists the participating gamertags that IsTakingPart checks against.
        /// </summary>
        List<GamerStruct> gamerScores = new List<GamerStruct>();
        List<score> playerScores = new List<score>();
        List<string> gamerTags = new List<string>();

        /// <summary>
        /// PlayAd raises playVideo, and sponsorPause then counts up to TIMETILLVIDEO before a video
        /// starts.
        /// </summary>
        VideoPlayer videoPlayer;
        bool playVideo;
        float sponsorPause;

        /// <summary>
        /// One-shot flags, so each cue or sequence starts a single time per game.
        /// </summary>
        bool welcomePlayed = false;
        bool welcomeApplauseStarted = false;
        bool winnerPlayed = false;
        bool sponsorPlayed = false;
        bool firstQuestionPlayed = false;

        float welcomePauseElapsed;

        /// <summary>
        /// scoringSorted makes sure playerScores is built and sorted once, although the scoring
        /// branch runs every frame until scoresShown is set.
        /// </summary>
        bool scoringSorted;
        /// <summary>
        /// showAnswers is set by MarkAnswers and cleared after SHOWANSWERSPAUSE, when the camera
        /// moves on. answersMarked keeps MarkAnswers to one call per question.
        /// </summary>
        bool showAnswers;
        bool answersMarked;
        float elapsedAnswersPause;

        /// <summary>
        /// Flags and timers for the end sequence. scoresShown is set when the winner cue has ended,
        /// playersShown while the contestants react, audienceShown while the crowd is on screen,
        /// and endSequenceDone when the A prompt to leave appears.
        /// </summary>
        bool scoresShown;
        float scoresShownElapsed;

        bool playersShown;
        float playersShownElapsed;

        bool audienceShown;
        float audienceShownElapsed;
        float questionDisplayElapsed;
        float moveToAddElapsed;
        bool endSequenceDone;

        /// <summary>
        /// Set when every contestant has locked in before time ran out, so the buzzer is skipped
        /// for that question.
        /// </summary>
        bool allAnswered;

        /// <summary>
        /// Cues fetched once in LoadContent. They are paused and resumed rather than replayed,
        /// because an XACT cue instance plays only once.
        /// </summary>
        Cue ticking;
        Cue heartBeat;
        Cue thankYouForPlaying;

        /// <summary>
        /// Guards the one-time doubling of the ticking volume when six seconds or fewer remain; it
        /// is reset whenever ticking is paused.
        /// </summary>
        bool tickingVolumeIncrease;

        Texture2D splash;

        int numAI;
        float aiLevel;

        /// <summary>
        /// Recreated on each render, with the previous target disposed before it is replaced; their
        /// textures become qTexture and hTexture.
        /// </summary>
        RenderTarget2D scoreRenderTarget;
        RenderTarget2D hostLecternRenderTarget;

        RuleOfThirds thirds;

        /// <summary>
        /// currentAudienceTimer counts how long the audience camera has been on screen. Once it
        /// passes AUDIENCEVISIBLEFOR, the show moves to the between-question prompt.
        /// </summary>
        Audience audience;
        float currentAudienceTimer;

        /// <summary>
        /// Time spent on the between-question prompt; A is accepted once it reaches PRESSAPAUSE. It
        /// can start negative to lengthen the wait.
        /// </summary>
        float pressAElapsed;

        AnimatedModels tickerTape = new AnimatedModels(500);

#endregion

        #region Initialization

        /// <summary>
        /// Computer contestants, filled once in LoadContent; they take the slots after the humans.
        /// </summary>
        List<AvatarDude> aiPlayers = new List<AvatarDude>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public LocalMultiplayer(int numQuestions, List<string> gamerTags, int numAI, float aiLevel)
        {
            // Stores the game settings and the fixed per-slot tables. Content and avatars are set
            // up later, in LoadContent.
            this.numQuestions = numQuestions;
            this.gamerTags = gamerTags;
            this.aiLevel = aiLevel;
            this.numAI = numAI;

            scorePositions = new Vector3[4];
            scorePositions[0] = new Vector3(-88.79936f, 22.26299f, 202.7031f);
            scorePositions[1] = new Vector3(-36.344902f, 22.26299f, 202.7031f);
            scorePositions[2] = new Vector3(15.192286f, 22.26299f, 202.7031f);
            scorePositions[3] = new Vector3(67.11422f, 22.26299f, 202.7031f);

            leadingIndicatorPositions = new Vector3[4];
            leadingIndicatorPositions[0] = new Vector3(-93.3526f, 41.01837f, 234.4051f);
            leadingIndicatorPositions[1] = new Vector3(-31.10556f, 41.01837f, 234.4051f);
            leadingIndicatorPositions[2] = new Vector3(31.14148f, 41.01837f, 234.4051f);
            leadingIndicatorPositions[3] = new Vector3(93.38852f, 41.01837f, 234.4051f);

            multiplierPositions = new Vector3[4];
            multiplierPositions[0] = new Vector3(-258.0668f, 65.40063f, 813.2048f);
            multiplierPositions[1] = new Vector3(-51.48949f, 65.40063f, 813.2048f);
            multiplierPositions[2] = new Vector3(159.3316f, 65.40063f, 813.2048f);
            multiplierPositions[3] = new Vector3(365.3316f, 65.40063f, 813.2048f);

            particlePositions = new Vector3[4];
            particlePositions[0] = new Vector3(-5.714787f, -0.1506562f, 7.399995f);
            particlePositions[1] = new Vector3(-2.245242f, -0.1506562f, 7.399995f);
            particlePositions[2] = new Vector3(1.616873f, -0.1506562f, 7.399995f);
            particlePositions[3] = new Vector3(5.390762f, -0.1506562f, 7.399995f);

            //load video

            videoPlayer = new VideoPlayer();
            
            // The screen manager uses these fade times; Draw fades to black while
            // TransitionPosition is above zero.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {

            // The null check keeps a single content manager if LoadContent runs again for this
            // screen.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            thirds = new RuleOfThirds(ScreenManager.GraphicsDevice);

            ticking = ScreenManager.SoundBank.GetCue("ticking");
            heartBeat = ScreenManager.SoundBank.GetCue("singleheartbeat");
            thankYouForPlaying = ScreenManager.SoundBank.GetCue("endgame");

            videoFiles[0] = content.Load<Video>(@"Assets\movies\Spiders");
            videoFiles[1] = content.Load<Video>(@"Assets\movies\SimplyHangMan");
            videoFiles[2] = content.Load<Video>(@"Assets\movies\Butterfly");
            videoFiles[3] = content.Load<Video>(@"Assets\movies\AQC");

            calibri70 = content.Load<SpriteFont>(@"Assets\fonts\calibri70");
            calibri60 = content.Load<SpriteFont>(@"Assets\fonts\calibri60");
            calibri50 = content.Load<SpriteFont>(@"Assets\fonts\calibri50");
            calibri28 = content.Load<SpriteFont>(@"Assets\fonts\calibri28");
            calibri24 = content.Load<SpriteFont>(@"Assets\fonts\calibri24");
            calibri22 = content.Load<SpriteFont>(@"Assets\fonts\calibri22");
            calibri10 = content.Load<SpriteFont>(@"Assets\fonts\calibri10");


            tempTex = content.Load<Texture2D>(@"Assets\3DModels\textures\redTex");
            tempTex1 = content.Load<Texture2D>(@"Assets\3DModels\textures\blueTex");
            tempTex2 = content.Load<Texture2D>(@"Assets\3DModels\textures\whiteTex");
            tempTex3 = content.Load<Texture2D>(@"Assets\3DModels\textures\yellowTex");

            splash = content.Load<Texture2D>(@"Assets\backgrounds\AQC_orig_splash");

            // LoadAssets must run before RenderLecternPanel below. LoadAssets assigns the static
            // hTexture, and the rendered question-count panel then replaces it; the fonts the
            // panel needs are already loaded.
            LoadAssets();

            // Initialize and load the Audience. 
            audience = new Audience(ScreenManager.GraphicsDevice);
            audience.Initialize();
            audience.LoadContent(content);

            // Avatar creation runs once, guarded by avatarsLoaded.
            if (!avatarsLoaded)
            {
                // Humans get slots 1 to 4 in signed-in order, skipping gamers who are not taking
                // part. positionIndex ends one past the last human slot.
                int positionIndex = 1;
                foreach (SignedInGamer thisGamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(thisGamer.Gamertag))
                    {
                        Vector3 position = Vector3.Zero;
                        switch (positionIndex)
                        {
                            case 1:
                                position = new Vector3(-0.9182478f, -0.3066042f, 1.881644f);
                                break;
                            case 2:
                                position = new Vector3(-0.317991f, -0.3066042f, 1.881644f);
                                break;
                            case 3:
                                position = new Vector3(0.31883985f, -0.3066042f, 1.881644f);
                                break;
                            case 4:
                                position = new Vector3(0.941495f, -0.3066042f, 1.881644f);
                                break;
                        }

                        // Each human's AvatarDude is stored in the gamer's Tag, and every other
                        // method reads players back from there with an as-cast.
                        AvatarDude player = new AvatarDude(thisGamer.Gamertag, position,
                                                            new AvatarDescription(thisGamer.Avatar.Description));

                        player.Rotation = new Vector3(0, 3f, 0);
                        player.SetBlendedAnimation(new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.Wave)));
                        thisGamer.Tag = player;
                        positionIndex++;
                    }
                }

                //add random AI players
                List<string> availableMaleNames = new List<string>();
                // Copies of the name pools, so names can be removed here without touching the
                // ScreenManager lists. Removing each chosen name keeps two computer players from
                // sharing a name.
                foreach (string male in ScreenManager.MaleNames)
                {
                    availableMaleNames.Add(male);
                }

                List<string> availableFemaleNames = new List<string>();

                foreach (string female in ScreenManager.FemaleNames)
                {
                    availableFemaleNames.Add(female);
                }



                for (int i = 0; i < numAI; i++)
                {
                    Vector3 position = Vector3.Zero;
                    // The initial slot for computer player i is positionIndex + i + 1; with one
                    // human, positionIndex is 2 and the first computer player takes case 3. Update
                    // reassigns every computer player's position each frame from the human count,
                    // so these positions hold only until then.
                    switch (positionIndex + i + 1)
                    {
                        case 2:
                            position = new Vector3(-0.317991f, -0.3066042f, 1.881644f);
                            break;
                        case 3:
                            position = new Vector3(0.31883985f, -0.3066042f, 1.881644f);
                            break;
                        case 4:
                            position = new Vector3(0.941495f, -0.3066042f, 1.881644f);
                            break;
                    }

                    // The random body type decides which name pool is drawn from.
                    AvatarDescription avatarDescription = AvatarDescription.CreateRandom();

                    string name = "";

                    if (avatarDescription.BodyType == AvatarBodyType.Male)
                    {
                        int tempRandom = random.Next(availableMaleNames.Count);
                        name = availableMaleNames[tempRandom];
                        availableMaleNames.RemoveAt(tempRandom);
                    }

                    if (avatarDescription.BodyType == AvatarBodyType.Female)
                    {
                        int tempRandom = random.Next(availableFemaleNames.Count);
                        name = availableFemaleNames[tempRandom];
                        availableFemaleNames.RemoveAt(tempRandom);
                    }
                    
                    // Each later computer player starts AIDIFFERENCE lower; with aiLevel 80, the
                    // levels are 80, 75 and 70.
                    AvatarDude thisAiPlayer = new AvatarDude(name, position, avatarDescription, true, aiLevel-(AIDIFFERENCE*(float)i));

                    thisAiPlayer.Rotation = new Vector3(0, 3f, 0);
                    thisAiPlayer.SetNoBlendingAnimation(new AvatarAnimation(AvatarAnimationPreset.Wave));

                    aiPlayers.Add(thisAiPlayer);
                }

                //put here to load in background
                avatarsLoaded = true;
                // Renders the initial 0/numQuestions lectern panel.
                RenderLecternPanel(ScreenManager.SpriteBatch);
            }


            if (avatarsLoaded)
            {
                // Blocks this thread, polling every 250 ms, until the audience and all
                // participating avatars report loaded or MAXAVATARLOADTIME has passed.
                bool avataesLoaded = false;

                
                    
                    while (!avataesLoaded)
                    {
                        bool audienceLoaded = false;
                        bool allLoaded = false;

                        // audienceLoaded ends true only if the audience has at least one member
                        // and every member's renderer is loaded. Any unloaded member stops the
                        // scan with false.
                        foreach (CrowdAvatar audienceMember in audience.Avatars)
                        {
                            if (audienceMember.Renderer.IsLoaded == false)
                            {
                                audienceLoaded = false;
                                break;
                            }
                            audienceLoaded = true;
                        }

                        // allLoaded is set true after each gamer unless a participant's renderer
                        // is unloaded, which breaks out with false. With no signed-in gamers it
                        // stays false, and the loop ends only on the time cap.
                        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                        {
                            if (IsTakingPart(gamer.Gamertag))
                            {

                                AvatarDude player = gamer.Tag as AvatarDude;
                                if (player.Renderer.IsLoaded == false)
                                {
                                    allLoaded = false;
                                    break;
                                }
                            }

                            allLoaded = true;
                        }

                        if (audienceLoaded)
                        {
                            if (allLoaded)
                            {
                                avataesLoaded = true;
                            }
                        }

                        elapsedAvatarLoadTime += 0.25f;

                        System.Threading.Thread.Sleep(250);

                        if (elapsedAvatarLoadTime >= MAXAVATARLOADTIME)
                        {
                            break;
                        }
                    }

                    // Player statistics are loaded here, so UpdateAI can read lifetime accuracy
                    // through GetPlayerStats from the first Update.
                    ScreenManager.PlayerStats = new PlayerStats();
                    ScreenManager.PlayerStats.ReadFile("playerstats.dat", ScreenManager.HighScoreComponent.Storage, "AvatarQuizCall");

                    tickerTape.LoadContent(content);
                    
                    

                    // Starts the opening music only if nothing is playing.
                    if (MediaPlayer.Queue.ActiveSong == null)
                        MediaPlayer.Play(ScreenManager.OpeningMusic);
                
                    // Resets the game clock after the blocking wait, so the first Update does not
                    // receive the whole load time as elapsed time.
                    ScreenManager.Game.ResetElapsedTime();
            }            
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Ticking is paused rather than stopped, and its volume is restored; PreMarkAnswers
            // performs the same reset.
            if (ticking.IsPlaying)
            {
                ticking.Pause();
                 ScreenManager.ChangeTickingVolume(ScreenManager.GameSettings.SFXVolume);
                tickingVolumeIncrease = false;
            }
                
            ScreenManager.StopFireworks();
            ScreenManager.StopMediumApplause();

            // Each participant's counts from this game are handed to PlayerStats.Update, with
            // LifeTimeScore set to this game's score.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude avatarDude = gamer.Tag as AvatarDude;
                    if (avatarDude != null)
                    {
                        Record tempRecord = new Record();
                        tempRecord.GamerTag = gamer.Gamertag;
                        tempRecord.Correct = avatarDude.NumCorrectAnswers;
                        tempRecord.Incorrect = avatarDude.NumIncorrectAnswers;
                        tempRecord.LifeTimeScore = avatarDude.Score;

                        ScreenManager.PlayerStats.Update(tempRecord);
                    }
                }
            }

            // When fewer than 50 questions remain, every used question goes back into the pool. i
            // stays 0 because i-- and i++ cancel, so each pass moves the first used question and
            // the loop ends when the used list is empty.
            if (ScreenManager.Questions.TheQuestions.Count < 50)
            {
                for (int i = 0; i < ScreenManager.UsedQuestions.TheQuestions.Count; i--, i++)
                {
                    ScreenManager.Questions.TheQuestions.Add(ScreenManager.UsedQuestions.TheQuestions[i]);
                    ScreenManager.UsedQuestions.TheQuestions.RemoveAt(i);
                }
            }

            ScreenManager.PlayerStats.WriteFile("playerstats.dat", ScreenManager.HighScoreComponent.Storage, "AvatarQuizCall");
            ScreenManager.PlayerStats.UpdateHighScores(ref ScreenManager.HighScoreComponent);

            // The saved used-question IDs are rebuilt from the used list as it now stands, so
            // after a refill above, the saved list is empty.
            ScreenManager.UsedQuestionIDS.QIDS = new List<int>();

            foreach (Question question in ScreenManager.UsedQuestions.TheQuestions)
            {
                ScreenManager.UsedQuestionIDS.QIDS.Add(Int32.Parse(question.QuestionID));
            }

            ScreenManager.UsedQuestionIDS.Save(ScreenManager.HighScoreComponent.Storage, ScreenManager.HighScoreComponent.TitleName);

            // Theme music replaces the opening track or silence; any other song is left playing.
            if (MediaPlayer.Queue.ActiveSong == null)
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            else if (MediaPlayer.Queue.ActiveSong.Name == @"Assets\Audio\Wavs\opening")
                MediaPlayer.Play(ScreenManager.ThemeMusic);

            content.Unload();
        }

#endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of the game.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            //if scoring has not been explained add the screen!

            if (!ScreenManager.ScoringExplained && !ScreenManager.ScoringActive)
            {
                // The scoring explanation screen is pushed once; ScoringActive stops it being
                // added again on later frames. The game logic below waits until ScoringExplained
                // is set.
                ScreenManager.AddScreen(new ScoringExplainScreen(), null);
                ScreenManager.ScoringActive = true;
            }

            if (IsActive && ScreenManager.ScoringExplained)
            {
                // The splash stays on screen until the end-game cue finishes, and then the menu is
                // loaded.
                if (currentCameraOn == CameraOn.Splash && thankYouForPlaying.IsStopped)
                {
                    LoadingScreen.Load(ScreenManager, false, null,
                                           new BackgroundScreen(),
                                           new MainMenuScreen());
                }

                tickerTape.Update(gameTime);
                
                // i counts participating signed-in gamers and places each one in slot order every
                // frame, so a gamer signing out shifts the later players into lower slots.
                int i = 0;

                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {

                        i++;

                        AvatarDude tempPlayer = gamer.Tag as AvatarDude;

                        switch (i)
                        {
                            case 1:
                                tempPlayer.Position = new Vector3(-0.9182478f, -0.3066042f, 1.881644f);
                                break;
                            case 2:
                                tempPlayer.Position = new Vector3(-0.317991f, -0.3066042f, 1.881644f);
                                break;
                            case 3:
                                tempPlayer.Position = new Vector3(0.31883985f, -0.3066042f, 1.881644f);
                                break;
                            case 4:
                                tempPlayer.Position = new Vector3(0.941495f, -0.3066042f, 1.881644f);
                                break;
                        }
                    }
                }

                // Computer players take the slots after the humans; with two humans, i is 2 and
                // computer player 0 gets case 3. If the total is above four, the extra computer
                // players are left where they are.
                for (int j = 0; j < numAI; j++)
                {
                    switch (i + j + 1)
                    {
                        case 2:
                            aiPlayers[j].Position = new Vector3(-0.317991f, -0.3066042f, 1.881644f);
                            break;
                        case 3:
                            aiPlayers[j].Position = new Vector3(0.31883985f, -0.3066042f, 1.881644f);
                            break;
                        case 4:
                            aiPlayers[j].Position = new Vector3(0.941495f, -0.3066042f, 1.881644f);
                            break;
                    }
                }

                // Runs every frame and raises computer levels toward the humans' lifetime
                // accuracy.
                UpdateAI();

                // With no participating gamer signed in, the screen returns to the menu.
                if (i == 0)
                {
                    LoadingScreen.Load(ScreenManager, false, null,
                                           new BackgroundScreen(),
                                           new MainMenuScreen());
                }

                // Studio branch; the else branch runs the audience scene.
                if (currentCameraOn == CameraOn.Players || 
                    currentCameraOn == CameraOn.Advert || 
                    currentCameraOn == CameraOn.BetweenQuestions || 
                    currentCameraOn == CameraOn.Splash)
                {
                    Camera3D tempCamera = screenCamera;

                    leadingModelRotation.Y += MathHelper.ToRadians(1);

                    // After PreMarkAnswers, answers are marked once TIMEBEFOREANSWER (3 s) has
                    // passed. Then endofGameTimeElapsed counts to ENDOFGAMEPAUSE (6 s), and only
                    // then, if the last question was just played, does the game end.
                    // endOfQuestionPause is cleared either way.
                    if (endOfQuestionPause)
                    {
                        waitForAnswerElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (waitForAnswerElapsed >= TIMEBEFOREANSWER)
                        {
                            if (!answersMarked)
                                MarkAnswers();

                            if (endofGameTimeElapsed >= ENDOFGAMEPAUSE)
                            {
                                if (currentQuestionNumber == numQuestions)
                                {
                                    gameOver = true;
                                    audience.SetEmotions(4, 4);
                                    ScreenManager.SoundBank.PlayCue("whistleTwice");
                                    targetCamera = screenCamera;
                                    showConsole = false;
                                }
                                endOfQuestionPause = false;
                                endofGameTimeElapsed = 0f;
                            }
                            else
                            {
                                endOfQuestionPause = true;
                                endofGameTimeElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                            }
                        }
                    }

                    // elapsedAnswersPause is reset by MarkAnswers, and SHOWANSWERSPAUSE (4 s)
                    // after marking the camera leaves the answer view.
                    elapsedAnswersPause += (float)gameTime.ElapsedGameTime.TotalSeconds;


                    if (elapsedAnswersPause >= SHOWANSWERSPAUSE && showAnswers)
                    {
                        // The route alternates after each question. An even currentQuestionNumber
                        // shows the audience first, and an odd one goes straight to the prompt:
                        // question 2 gives 3 % 2 = 1, the audience; question 1 gives 2 % 2 = 0,
                        // the prompt.
                        if ((currentQuestionNumber + 1) % 2 != 0)
                        {
                            currentCameraOn = CameraOn.Audience;
                            audience.Active = true;
                        }
                        else
                        {
                            // Starting at -PRESSAPAUSE doubles the wait before A is accepted: the
                            // counter runs from -2 up to 2, which takes 4 seconds.
                            pressAElapsed = -PRESSAPAUSE;
                            currentCameraOn = CameraOn.BetweenQuestions;
                        }

                        showAnswers = false;
                    }

                    // While the advert waits for its video, Update returns here every frame.
                    // Nothing below runs during that time: no clock, no camera easing, no avatar
                    // updates and no question flow.
                    if (playVideo)
                    {
                        sponsorPause += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        //start the video
                        if (sponsorPause >= TIMETILLVIDEO)
                        {
                            videoPlayer.Play(videoFiles[random.Next(4)]);
                            playVideo = false;
                            sponsorPause = 0;
                        }
                        return;
                        
                    }

                    // The answer clock runs only after the question has been displayed for
                    // DISPLAYQUESTIONFOR (4 s) and the console is up; until then,
                    // questionDisplayElapsed accumulates.
                    if (questionDisplayElapsed >= DISPLAYQUESTIONFOR && showConsole)
                    {
                        // The clock restarts with TIMERTIME on the first frame of each answering
                        // period. Ticking resumes if a previous question paused it.
                        if (!clock.IsRunning)
                        {
                            clock.ChangeStartTimer((float)TIMERTIME);
                            clock.Start();
                            if (ticking.IsPaused)
                                ticking.Resume();
                            else
                                ticking.Play();
                        }

                        // Computer players answer during the same window in which humans can.
                        SetAIAnswers(gameTime);

                        clock.Update(gameTime);

                        timeLeft -= gameTime.ElapsedGameTime.TotalSeconds;
                        //increase ticking volume when time to answer is getting low!

                        if (!tickingVolumeIncrease && timeLeft <= 6)
                        {
                            // At six seconds or less, ticking is set once to twice the SFX volume,
                            // and the heartbeat resumes or starts.
                            tickingVolumeIncrease = true;
                            ScreenManager.ChangeTickingVolume(ScreenManager.GameSettings.SFXVolume * 2);
                            if (heartBeat.IsPaused)
                            {
                                heartBeat.Resume();
                            }
                            else if (heartBeat.IsPrepared)
                            {
                                heartBeat.Play();
                            }
                        }
                    }
                    else
                        questionDisplayElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    particles.Update(gameTime);

                    //move the camera back to its rest state after a scene change
                    
                    if (targetCamera.Position != currentCamera.Position || targetCamera.Target != currentCamera.Target)
                    {
                        
                        // Camera easing: each frame, the position and the target each step 0.1
                        // units straight toward targetCamera, then snap once they are within 0.25.
                        // A change of 10 units takes about 98 frames, roughly 1.6 seconds at 60
                        // frames per second.
                        if (Vector3.Distance(targetCamera.Position, currentCamera.Position) > CAMERACLOSEENOUGHDISTANCE)
                        {
                            cameraDirection = targetCamera.Position - currentCamera.Position;
                            if (cameraDirection != Vector3.Zero)
                            {
                                cameraDirection.Normalize();
                                cameraDirection *= 0.10f;
                            }
                        }
                        else
                        {
                            currentCamera.Position = targetCamera.Position;
                            cameraDirection = Vector3.Zero;
                        }
                        currentCamera.Position += cameraDirection;

                        if (Vector3.Distance(targetCamera.Target, currentCamera.Target) > CAMERACLOSEENOUGHDISTANCE)
                        {
                            cameraRotation = targetCamera.Target - currentCamera.Target;
                            if (cameraRotation != Vector3.Zero)
                            {
                                cameraRotation.Normalize();
                                cameraRotation *= 0.10f;
                            }
                        }
                        else
                        {
                            currentCamera.Target = targetCamera.Target;
                            cameraRotation = Vector3.Zero;
                        }
                        currentCamera.Target += cameraRotation;
                    }
                    

                    // Spins the status and button icons at 0.1 degree per millisecond, about 100
                    // degrees per second at any frame rate.
                    modelRotation.Y += ((float)gameTime.ElapsedGameTime.TotalMilliseconds * MathHelper.ToRadians(0.1f));

                    // Question flow while the game runs; once gameOver is set, the final standings
                    // and the end sequence follow instead.
                    if (!gameOver)
                    {
                        // True only before the first question, since currentQuestion is never
                        // cleared; later questions start from the timeLeft < 0 block below.
                        if (currentQuestion == "")
                        {
                            // The first frame flips betweenQuestionPause on; later frames wait for
                            // the A press.
                            if (!betweenQuestionPause)
                            {
                                betweenQuestionPause = !betweenQuestionPause;
                                showConsole = false;
                            }
                            else
                            {
                                //play ad if exactly half way

                                if (currentQuestionNumber == numQuestions / 2 && currentCameraOn != CameraOn.Advert && 
                                    !sponsorPlayed && answersMarked && numQuestions >= ADVERTSHOWN)
                                {
                                    // The advert fires once, after question numQuestions / 2 has
                                    // been marked, and only with at least ADVERTSHOWN questions.
                                    // With 20 questions it comes after question 10, and with 25
                                    // after question 12. Returning skips the rest of this frame.
                                    currentCameraOn = CameraOn.Advert;
                                    return;
                                }
                                else if (elapsedQuestionPause >= TIMEBETWEENQUESTIONS && nextQuestion)
                                {
                                    // A question starts only after the A press and a
                                    // TIMEBETWEENQUESTIONS (3.5 s) pause.
                                    GetNewQuestion();
                                    betweenQuestionPause = !betweenQuestionPause;
                                    showConsole = true;
                                    elapsedQuestionPause = 0f;
                                }
                                else if (currentCameraOn != CameraOn.Advert && currentCameraOn != CameraOn.BetweenQuestions)
                                {
                                    // The pause clock runs only while the camera is on Players or
                                    // Splash, so it does not count during the prompt or the
                                    // advert.
                                    elapsedQuestionPause += (float)gameTime.ElapsedGameTime.TotalSeconds;
                                }
                                else if (currentCameraOn == CameraOn.Advert)
                                {
                                    PlayAd(gameTime);
                                }
                            }
                        }

                        // Runs from the frame on which time runs out, or everyone locks in, until
                        // the next question resets timeLeft.
                        if (timeLeft < 0)
                        {
                            // First frame after time is up: the buzzer sounds unless everyone had
                            // answered, and the answers are pre-marked.
                            if (!betweenQuestionPause)
                            {
                                //do not play whistle if everyone has already answered - conflict with clapping  

                                if (!allAnswered)
                                {
                                    if (heartBeat.IsPlaying)
                                    {
                                        heartBeat.Pause();
                                    }
                                    ScreenManager.SoundBank.PlayCue("buzzer");
                                }
                                else
                                    allAnswered = false;

                                PreMarkAnswers();

                                if (gameOver)
                                    return;
                            }

                            // On that same first frame betweenQuestionPause becomes true, so from
                            // the next frame the else branch waits for the A press, the advert or
                            // the pause clock.
                            if (!betweenQuestionPause)
                            {
                                betweenQuestionPause = !betweenQuestionPause;
                                showConsole = false;
                            }
                            else
                            {
                                //play ad if exactly half way

                                if (currentQuestionNumber == numQuestions / 2 && currentCameraOn != CameraOn.Advert && 
                                    !sponsorPlayed && !showAnswers && answersMarked && numQuestions >= ADVERTSHOWN)
                                {
                                    // Same advert test as above, except that it also waits until
                                    // the answers view has closed.
                                    currentCameraOn = CameraOn.Advert;
                                    return;
                                }
                                else if (elapsedQuestionPause >= TIMEBETWEENQUESTIONS && nextQuestion)
                                {
                                    GetNewQuestion();
                                    betweenQuestionPause = !betweenQuestionPause;
                                    showConsole = true;
                                    elapsedQuestionPause = 0f;
                                }
                                else if (currentCameraOn != CameraOn.Advert && currentCameraOn != CameraOn.BetweenQuestions)
                                {
                                    elapsedQuestionPause += (float)gameTime.ElapsedGameTime.TotalSeconds;
                                }
                                else if (currentCameraOn == CameraOn.Advert)
                                {
                                    PlayAd(gameTime);
                                }
                            }
                        }

                        // pressAElapsed advances only on the prompt; it is reset to zero or set
                        // negative when the camera moves there.
                        if (currentCameraOn == CameraOn.BetweenQuestions)
                            pressAElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    //sort scores
                    else if (!scoresShown)
                    {

                        // End of game: the camera heads to the studio screen and the final
                        // standings are built.
                        targetCamera = tempCamera;

                        int highestScore = 0;

                        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                        {
                            
                            if (IsTakingPart(gamer.Gamertag))
                            {

                                AvatarDude tempGamer = gamer.Tag as AvatarDude;

                                GamerStruct gScore = new GamerStruct();
                                gScore.gamer = gamer.Gamertag;
                                gScore.score = tempGamer.Score;
                                gScore.position = 0;

                                if (highestScore == 0 || highestScore < tempGamer.Score)
                                {
                                    highestScore = tempGamer.Score;
                                }

                                // Scores are collected into playerScores on the first pass only.
                                if (!scoringSorted)
                                {
                                    score pScore = new score();
                                    pScore.GamerTag = tempGamer.GamerTag;
                                    pScore.Score = tempGamer.Score;
                                    playerScores.Add(pScore);
                                }
                            }
                        }

                        foreach (AvatarDude tempGamer in aiPlayers)
                        {
                            GamerStruct gScore = new GamerStruct();
                            gScore.gamer = tempGamer.GamerTag;
                            gScore.score = tempGamer.Score;
                            gScore.position = 0;

                            if (highestScore == 0 || highestScore < tempGamer.Score)
                            {
                                highestScore = tempGamer.Score;
                            }

                            if (!scoringSorted)
                            {
                                score pScore = new score();
                                pScore.GamerTag = tempGamer.GamerTag;
                                pScore.Score = tempGamer.Score;
                                playerScores.Add(pScore);
                            }
                        }

                        // Selection sort, highest first: each pass takes the highest remaining
                        // score and moves it across. The comparison is strict and starts from 0,
                        // so ties keep their earlier order and a zero score is taken from the
                        // front. Scores 50, 120, 120 come out as the first 120, the second 120,
                        // then 50.
                        if (!scoringSorted)
                        {
                            List<score> PlayerScoresTemp = playerScores;
                            playerScores = new List<score>();

                            while (!scoringSorted)
                            {

                                int temp = 0;
                                int tempScore = 0;

                                for (int k = 0; k < PlayerScoresTemp.Count; k++)
                                {
                                    //assume the higher current score has a higher position
                                    if (tempScore < PlayerScoresTemp[k].Score)
                                    {
                                        tempScore = PlayerScoresTemp[k].Score;
                                        temp = k;
                                    }
                                }
                                score BooBoo = new score();
                                BooBoo.GamerTag = PlayerScoresTemp[temp].GamerTag;
                                BooBoo.Score = PlayerScoresTemp[temp].Score;
                                playerScores.Add(BooBoo);
                                PlayerScoresTemp.RemoveAt(temp);

                                if (PlayerScoresTemp.Count == 0)
                                {
                                    scoringSorted = true;
                                }
                            }
                        }

                        // Plays the winner cue once. When it stops, the fanfare plays and
                        // scoresShown ends this branch.
                        if (!winnerPlayed)
                        {
                            ScreenManager.PlayWinner();
                            winnerPlayed = true;
                        }
                        else if (ScreenManager.Winner.IsStopped)
                        {
                            ScreenManager.SoundBank.PlayCue("fanfare");
                            scoresShown = true;
                        }
                    }
                    else
                    {
                        // Waits until Draw has put the standings on the screen, as signalled by
                        // scoreScreenSet. The icons are cleared every frame, so nothing stays
                        // above the avatars during the finale.
                        if (!endSequenceDone && scoreScreenSet)
                        {
                            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                            {
                                if (IsTakingPart(gamer.Gamertag))
                                {
                                    AvatarDude avatarDude = gamer.Tag as AvatarDude;

                                    avatarDude.ButtonModel = null;
                                    avatarDude.StatusModel = null;
                                }
                            }

                            foreach (AvatarDude avatarDude in aiPlayers)
                            {
                                avatarDude.ButtonModel = null;
                                avatarDude.StatusModel = null;
                            }

                            // After SHOWSCORESFOR (4 s) of standings, the celebration starts.
                            scoresShownElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                            if (scoresShownElapsed >= SHOWSCORESFOR)
                            {
                                // This block runs on the first frame only, because playersShown is
                                // set right after it.
                                if (!playersShown)
                                {
                                    tickerTape.IsRunning = true;

                                    ScreenManager.StartMediumApplause();
                                    ScreenManager.StartFireworks();

                                    if (MediaPlayer.Queue.ActiveSong == null)
                                        MediaPlayer.Play(ScreenManager.OpeningMusic);

                                    //set animations for players and host
                                    int aiIndex1 = 0;

                                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                                    {
                                        if (IsTakingPart(gamer.Gamertag))
                                        {
                                            AvatarDude avatarDude = gamer.Tag as AvatarDude;

                                            // Anyone matching the top score celebrates, so a tie
                                            // gives several winners; everyone else gets a sad
                                            // animation.
                                            if (avatarDude.Score == playerScores[0].Score)
                                            {
                                                avatarDude.SetBlendedAnimation(new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.Celebrate)));
                                            }
                                            else
                                            {
                                                avatarDude.SetBlendedAnimation(new AvatarBlendedAnimation(avatarDude.SetSadAnimation()));
                                            }
                                        }

                                        aiIndex1++;
                                    }

                                    aiIndex1 = 0;

                                    foreach (AvatarDude avatarDude in aiPlayers)
                                    {
                                        if (avatarDude.Score == playerScores[0].Score)
                                        {
                                            avatarDude.SetNoBlendingAnimation(new AvatarAnimation(AvatarAnimationPreset.Celebrate));
                                        }
                                        else
                                        {
                                            avatarDude.SetNoBlendingAnimation(avatarDude.SetSadAnimation());
                                        }

                                        aiIndex1++;
                                    }

                                    showHost.SetNoBlendingAnimation(new AvatarAnimation(AvatarAnimationPreset.Clap));

                                    //move camera to close up limbering up shot

                                    targetCamera = new Camera3D();
                                    // Moves the camera to a close shot of the contestants.
                                    targetCamera.Name = "Contestants Close Camera";
                                    targetCamera.Target = new Vector3(0f, -1f, 0f);
                                    targetCamera.Position = new Vector3(-0.08145148f, 9.274216f, 43.60009f);
                                    
                                }

                                playersShown = true;

                                playersShownElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                                // After SHOWPLAYERSFOR (8 s), the audience camera takes over, and
                                // the audience branch then counts SHOWAUDIENCEFOR before the final
                                // prompt.
                                if (playersShownElapsed >= SHOWPLAYERSFOR)
                                {
                                    currentCameraOn = CameraOn.Audience;
                                    audienceShown = true;

                                    audience.Active = true;

                                }
                            }
                        }
                    }

                    showHost.Update(gameTime, currentCamera, aspectRatio, false);

                    int j = 1;
                    // statusEnabledCount counts the contestants who have locked in this question.
                    // A padlock replaces the question mark unless a button icon is already
                    // showing.
                    int statusEnabledCount = 0;

                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {

                        if (IsTakingPart(gamer.Gamertag))
                        {

                            AvatarDude tempPlayer = gamer.Tag as AvatarDude;

                            if (tempPlayer != null)
                            {
                                if (tempPlayer.CurrentAnswer != "" && !gameOver)
                                {
                                    if (tempPlayer.ButtonModel == null)
                                        tempPlayer.StatusModel = padlock;
                                    statusEnabledCount++;
                                }

                                // Writing the player back to Tag keeps the stored object in step.
                                tempPlayer.Update(gameTime, currentCamera, aspectRatio, useAnimationBlending);
                                gamer.Tag = tempPlayer;
                            }
                            j++;
                        }
                    }

                    foreach (AvatarDude tempPlayer in aiPlayers)
                    {
                        if (tempPlayer.CurrentAnswer != "" && !gameOver)
                        {
                            if (tempPlayer.ButtonModel == null)
                                tempPlayer.StatusModel = padlock;
                            statusEnabledCount++;
                        }

                        tempPlayer.Update(gameTime, currentCamera, aspectRatio, false);
                    }

                    // When the count reaches every contestant, time is ended early: timeLeft goes
                    // negative, and allAnswered suppresses the buzzer.
                    if (statusEnabledCount == gamerTags.Count + aiPlayers.Count)
                    {
                        timeLeft = -0.1f;
                        allAnswered = true;
                    }

                }
                else
                {
                    // Audience branch; the camera position is pinned here every frame.
                    currentCamera.Position = new Vector3(4.009792f, 5.923428f, 26.20025f);

                    welcomePauseElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // The welcome cue plays on the first frame. After WELCOMEPAUSE (3.5 s),
                    // applause starts and AUDIENCEVISIBLEFOR is taken off the audience timer. The
                    // opening audience shot therefore runs from 3.5 down to -1.5 and back up past
                    // 5, lasting about 10 seconds instead of 5.
                    if (!welcomePlayed)
                    {
                        ScreenManager.SoundBank.PlayCue("welcome");
                        welcomePlayed = true;
                    }
                    else if (welcomePauseElapsed >= WELCOMEPAUSE && !welcomeApplauseStarted)
                    {
                        ScreenManager.StartApplause();
                        audience.SetEmotions(4, 4);
                        welcomeApplauseStarted = true;
                        currentAudienceTimer -= AUDIENCEVISIBLEFOR;
                    }

                    // End of game: once the audience has been shown for SHOWAUDIENCEFOR (4 s), the
                    // camera moves to the prompt that leads to the splash.
                    if (scoreScreenSet && playersShown && audienceShown && currentCameraOn == CameraOn.Audience && gameOver)
                    {
                        audienceShownElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (audienceShownElapsed >= SHOWAUDIENCEFOR)
                        {
                            currentCameraOn = CameraOn.BetweenQuestions;
                            endSequenceDone = true;
                        }
                    }
                    
                    audience.Update(gameTime);

                    cameraDude1.Update(gameTime, currentCamera, aspectRatio, false);
                    cameraDude2.Update(gameTime, currentCamera, aspectRatio, false);
                    cameraDude3.Update(gameTime, currentCamera, aspectRatio, false);

                    // Between questions, the audience shot lasts until the timer passes
                    // AUDIENCEVISIBLEFOR, and the timer is then reset for the next visit.
                    if (currentAudienceTimer > AUDIENCEVISIBLEFOR && currentCameraOn == CameraOn.Audience && !gameOver)
                    {
                        currentCameraOn = CameraOn.BetweenQuestions;
                        pressAElapsed = 0;
                        audience.Active = false;
                        currentAudienceTimer = 0f;
                    }
                    else
                        currentAudienceTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }
        }

        /// <summary>
        /// Runs the advert in steps. First a double whistle plays once; after MOVETOADD (2 s) the
        /// music pauses, the sponsor cue plays, the camera targets the far screen view, and
        /// playVideo hands over to Update, which starts the video TIMETILLVIDEO later. Once the
        /// video has stopped, the music resumes and the show returns to the between-question prompt
        /// with the close contestants camera.
        /// </summary>
        private void PlayAd(GameTime gameTime)
        { 
            //sound
            //move camera
            //play ad

            if (!sponsorPlayed)
            {
                if (!whistlePlayed)
                {
                    ScreenManager.SoundBank.PlayCue("whistleTwice");
                    whistlePlayed = true;
                }

                moveToAddElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (moveToAddElapsed >= MOVETOADD)
                {
                    MediaPlayer.Pause();
                    ScreenManager.SoundBank.PlayCue("sponsor");
                    sponsorPlayed = true;
                    targetCamera.Name = "Far Screen Camera";
                    targetCamera.Position = new Vector3(5.420451f, 6.01359f, 6.183511f);
                    targetCamera.Target = new Vector3(0, 1.325312f, -20.16638f);
                    targetCamera.Up = screenCamera.Up;
                    playVideo = true;
                }

            }
            else if (MediaState.Stopped == videoPlayer.State)
            {
                // Clearing whistlePlayed and leaving the Advert state ends the advert for good,
                // because sponsorPlayed stays set.
                MediaPlayer.Resume();
                whistlePlayed = false;
                currentCameraOn = CameraOn.BetweenQuestions;

                targetCamera = new Camera3D();
                targetCamera.Name = "Contestants Close Camera";
                targetCamera.Target = new Vector3(0f, -1f, 0f);
                targetCamera.Position = new Vector3(4.009792f, 5.923428f, 26.20025f);
                ScreenManager.SoundBank.PlayCue("backtobob");
            }
        }

        /// <summary>
        /// Starts the next question. It resets avatars to an idle animation, stops the opening
        /// music, clears the per-question flags, increments the question number and redraws the
        /// lectern panel. Then, while questions remain, it draws a random unused question, loads
        /// its four answers, moves the question to the used list, and arms the timer and the
        /// computer answer times.
        /// </summary>
        private void GetNewQuestion()
        {
            //reset animation - and on demo - make sure has a animation

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude tempPlayer = gamer.Tag as AvatarDude;

                    if (tempPlayer != null)
                    {
                        tempPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(tempPlayer.SetJusChillinAnimation()));
                    }
                    gamer.Tag = tempPlayer;
                }
            }

            foreach (AvatarDude avatarDude in aiPlayers)
            {
                avatarDude.SetNoBlendingAnimation(avatarDude.SetJusChillinAnimation());
            }


            // Only the opening track is stopped; any other song keeps playing under the questions.
            if (MediaPlayer.Queue.ActiveSong != null && MediaPlayer.Queue.ActiveSong.Name == @"Assets\Audio\Wavs\opening")
            {
                MediaPlayer.Stop();
            }
            ScreenManager.SoundBank.PlayCue("whistleOnce");

            // These resets let the new question be marked, the everyone-answered check start
            // again, and the answer window wait its full DISPLAYQUESTIONFOR.
            answersMarked = false;
            allAnswered = false;
            currentQuestionNumber++;
            nextQuestion = false;
            questionDisplayElapsed = 0f;

            elapsedSinceLastAnswer = 0;
            
            // select a random question.

            RenderLecternPanel(ScreenManager.SpriteBatch);

                    // Questions beyond numQuestions are not fetched; the lectern panel above
                    // already shows the new number.
                    if (currentQuestionNumber <= numQuestions)
                    {
                        Random random = new Random();
                        // A random index into the remaining pool, which must not be empty. The
                        // chosen question is removed below, so it cannot repeat while the pool is
                        // not refilled.
                        int dbRandomQuestion = random.Next(ScreenManager.Questions.TheQuestions.Count);

                        Question tempQuestion = ScreenManager.Questions.TheQuestions[dbRandomQuestion];
                        currentQuestion = tempQuestion.TheQuestion;

                        List<Answer> tempAnswers = ScreenManager.Answers.GetAnswers(tempQuestion.QuestionID);

                        // At least four answers are expected, mapped to A, B, X and Y in that
                        // order.
                        currentAnswer1 = tempAnswers[0].TheAnswer;
                        currentAnswer2 = tempAnswers[1].TheAnswer;
                        currentAnswer3 = tempAnswers[2].TheAnswer;
                        currentAnswer4 = tempAnswers[3].TheAnswer;

                        // correctAnswer takes the text of the flagged answer; if more than one is
                        // flagged, the last one wins.
                        for (int i = 0; i < tempAnswers.Count; i++)
                        {
                            if (tempAnswers[i].CorrectAnswer)
                                correctAnswer = tempAnswers[i].TheAnswer;
                        }

                        ScreenManager.UsedQuestions.TheQuestions.Add(tempQuestion);

                        ScreenManager.Questions.TheQuestions.RemoveAt(dbRandomQuestion);

                        timeLeft = TIMERTIME;

                        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                        {
                            if (IsTakingPart(gamer.Gamertag))
                            {
                                AvatarDude tempPlayer = gamer.Tag as AvatarDude;
                                if (tempPlayer != null)
                                {
                                    tempPlayer.StatusModel = questionMark;
                                }
                            }
                        }

                        foreach (AvatarDude tempPlayer in aiPlayers)
                        {
                            tempPlayer.StatusModel = questionMark;
                            // Each computer player answers between 0.5 and 7.0 seconds into the
                            // answering period: random.Next(5, 71) gives 5 to 70, which is then
                            // divided by 10.
                            tempPlayer.AnswerIn = (float)random.Next(5, 71) / 10f;
                        }

                        showHost.SetNoBlendingAnimation(new AvatarAnimation(AvatarAnimationPreset.Stand4));
                    }
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the local player whoever they are.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    // Only participants' controllers are read; other signed-in gamers are ignored.
                    HandlePlayerInput(input, gamer.PlayerIndex, gamer);
                }
            }
        }


        /// <summary>
        /// Handles user inputs for a particular player.
        /// </summary>
        bool HandlePlayerInput(InputState input, PlayerIndex playerIndex, SignedInGamer gamer)
        {
            KeyboardState keyState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!

            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[(int)playerIndex];

            // Pausing returns before any answer is read for this player.
            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(null), playerIndex);
                return false;
            }

            // Look up the inputs for this player.
            AvatarDude thisPlayer = gamer.Tag as AvatarDude;

            if (thisPlayer == null)
                return false;

            PlayerIndex player;

            // The shoulder and trigger buttons play crowd sounds at any stage of the game.
            if (input.IsNewButtonPress(Buttons.RightShoulder, playerIndex, out player))
            {
                ScreenManager.PlayBoo();
            }

            if (input.IsNewButtonPress(Buttons.LeftShoulder, playerIndex, out player))
            {
                ScreenManager.PlayKazoo();
            }

            if (input.IsNewButtonPress(Buttons.RightTrigger, playerIndex, out player))
            {
                if (random.Next(2) == 0)
                {
                    ScreenManager.PlayClap();
                }
                else
                {
                    ScreenManager.PlayGoal();
                }
            }


            if (!gameOver)
            {
                if (!betweenQuestionPause)
                {
                    // Answers lock only while a question is live, this player has not answered,
                    // and the answers have been on screen for DISPLAYQUESTIONFOR. All four buttons
                    // are tested in the same frame, so pressing several together keeps the last
                    // one in X, Y, A, B order.
                    if (thisPlayer.CurrentAnswer == "" && questionDisplayElapsed >= DISPLAYQUESTIONFOR)
                    {
                        if (input.IsNewButtonPress(Buttons.X, playerIndex, out player))
                        {
                            thisPlayer.CurrentAnswer = currentAnswer3;

                            ScreenManager.SoundBank.PlayCue("lock");

                            // The potential score is fixed at lock-in time; 6 seconds left gives
                            // (int)(8.33 * 6) = 50. MarkAnswers adds it to Score only if the
                            // answer is correct.
                            thisPlayer.PotentialScore = (int)((100.0 / TIMERTIME) * timeLeft);
                        }

                        if (input.IsNewButtonPress(Buttons.Y, playerIndex, out player))
                        {
                            thisPlayer.CurrentAnswer = currentAnswer4;

                            ScreenManager.SoundBank.PlayCue("lock");

                            thisPlayer.PotentialScore = (int)((100.0 / TIMERTIME) * timeLeft);
                        }

                        if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
                        {
                            thisPlayer.CurrentAnswer = currentAnswer1;

                            ScreenManager.SoundBank.PlayCue("lock");

                            thisPlayer.PotentialScore = (int)((100.0 / TIMERTIME) * timeLeft);
                        }

                        if (input.IsNewButtonPress(Buttons.B, playerIndex, out player))
                        {
                            thisPlayer.CurrentAnswer = currentAnswer2;

                            ScreenManager.SoundBank.PlayCue("lock");

                            thisPlayer.PotentialScore = (int)((100.0 / TIMERTIME) * timeLeft);
                        }
                    }
                }
                else if (currentCameraOn == CameraOn.BetweenQuestions && pressAElapsed >= PRESSAPAUSE)
                {
                    // A on the prompt returns to the contestants view and raises nextQuestion, and
                    // Update then fetches the question after the pause. The first press of the
                    // game also plays the first-question cue.
                    if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
                    {
                        currentCameraOn = CameraOn.Players;

                        foreach (SignedInGamer tempGamer in Gamer.SignedInGamers)
                        {
                            if (IsTakingPart(tempGamer.Gamertag))
                            {
                                AvatarDude tempPlayer = tempGamer.Tag as AvatarDude;
                                tempPlayer.StatusModel = questionMark;
                            }
                        }

                        foreach (AvatarDude tempPlayer in aiPlayers)
                        {
                            tempPlayer.StatusModel = questionMark;
                        }

                        //once the first question has been played move on to the game
                        if (!firstQuestionPlayed)
                        {
                            ScreenManager.SoundBank.PlayCue("firstquestion");
                            firstQuestionPlayed = true;
                        }

                        nextQuestion = true;
                    }
                }

                // D-pad emotes, available until the game is over.
                if (input.IsNewButtonPress(Buttons.DPadUp, playerIndex, out player))
                {
                    thisPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.Clap)));
                }

                if (input.IsNewButtonPress(Buttons.DPadDown, playerIndex, out player))
                {
                    thisPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.Celebrate)));
                }

                if (input.IsNewButtonPress(Buttons.DPadLeft, playerIndex, out player))
                {
                    thisPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.MaleConfused)));
                }

                if (input.IsNewButtonPress(Buttons.DPadRight, playerIndex, out player))
                {
                    thisPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.MaleCry)));
                }
            }
            else
            {
                // After the game, A on the final prompt switches to the splash, silences the
                // effects and plays the end cue; Update leaves for the menu when that cue stops.
                if (scoreScreenSet && playersShown && audienceShown && currentCameraOn == CameraOn.BetweenQuestions)
                {
                    if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
                    {
                        currentCameraOn = CameraOn.Splash;
                        if (ticking.IsPlaying)
                        {
                            ticking.Pause();
                            ScreenManager.ChangeTickingVolume(ScreenManager.GameSettings.SFXVolume);
                            tickingVolumeIncrease = false;
                        }
                        ScreenManager.StopFireworks();
                        ScreenManager.StopMediumApplause();
                        thankYouForPlaying.Play();
                    }
                }
            }
            
            
            return true;
        }



        /// <summary>
        /// Reads controller input from the active gamepad.
        /// </summary>
        void ReadPlayerInputs(AvatarDude player, PlayerIndex playerIndex)
        {
            GamePadState playerStateGamePad = GamePad.GetState(playerIndex);
            KeyboardState playerStateKeyboard = Keyboard.GetState(playerIndex);
        }





        /// <summary>
        /// Draws the game from the current camera.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0, 0);

            // Studio scene for every camera state except Audience, matching the branch taken in
            // Update.
            if (currentCameraOn == CameraOn.Players || currentCameraOn == CameraOn.Advert || currentCameraOn == CameraOn.BetweenQuestions || currentCameraOn == CameraOn.Splash)
            {
                 

                tickerTape.Draw(gameTime, Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up), Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, 1f, 10000.0f));

                //Draw the main studio model.
                Matrix[] transforms = new Matrix[studioModel.Bones.Count];
                studioModel.CopyAbsoluteBoneTransformsTo(transforms);
                DrawModel(transforms, studioModel, studioRotation, studioPosition, 1f);

                
                //Write the question id screen model

                foreach (ModelMesh theMesh in lecternsModel.Meshes)
                {
                    foreach (BasicEffect currentEffect in theMesh.Effects)
                    {
                        // Puts the question-count panel on the lectern effect whose texture is
                        // HOSTSCREENWIDTH by HOSTSCREENHEIGHT.
                        if (currentEffect.Texture.Width == HOSTSCREENWIDTH && currentEffect.Texture.Height == HOSTSCREENHEIGHT)
                        {
                            currentEffect.Texture = hTexture;
                        }
                    }
                }

                //Draw lecterns model on top of all else to mask questions.
                transforms = new Matrix[lecternsModel.Bones.Count];
                lecternsModel.CopyAbsoluteBoneTransformsTo(transforms);
                // The lecterns are drawn after the studio, so they cover it.
                DrawModel(transforms, lecternsModel, studioRotation, studioPosition, 1f);
                
                //Draw host
                showHost.Draw(gameTime, false);

                // Slot index for the humans; it carries on into DrawAI, which places the computer
                // players after them.
                int playerIndex = 0;

                Vector3 statusPosition = Vector3.Zero;
                //get the highest score

                int leadingScore = LeadingScore();

                //Draw Avatars

                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {
                        AvatarDude tempPlayer = gamer.Tag as AvatarDude;
                        if (tempPlayer != null)
                        {
                            tempPlayer.Draw(gameTime, useAnimationBlending);
                            // The indicator marks every contestant on the top score, and only once
                            // that score is above zero.
                            if (tempPlayer.Score == leadingScore && tempPlayer.Score > 0)
                            {
                                DrawLeadingIndicator(playerIndex);
                            }

                            DrawScore(tempPlayer.Score, scorePositions[playerIndex]);

                            DrawMultiplier(multiplierPositions[playerIndex], tempPlayer.CurrentStreakCount);

                            // Y offset above the avatar: with Height 1.8 and Scale 1 it is 1.8 * 2
                            // + 1 = 4.6 above Position.Y, and DrawModel then scales the whole
                            // position by 0.1.
                            switch (playerIndex)
                            {
                                case 0:
                                    statusPosition = new Vector3(p1Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p1Status.Z);
                                    break;
                                case 1:
                                    statusPosition = new Vector3(p2Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p2Status.Z);
                                    break;
                                case 2:
                                    statusPosition = new Vector3(p3Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p3Status.Z);
                                    break;
                                case 3:
                                    statusPosition = new Vector3(p4Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p4Status.Z);
                                    break;
                                default:
                                    statusPosition = p1Status;
                                    break;
                            }

                            if (tempPlayer.StatusModel != null)
                            {
                                transforms = new Matrix[tempPlayer.StatusModel.Bones.Count];
                                tempPlayer.StatusModel.CopyAbsoluteBoneTransformsTo(transforms);
                                DrawModel(transforms, tempPlayer.StatusModel, modelRotation, statusPosition, 0.1f);
                            }

                            if (tempPlayer.ButtonModel != null)
                            {
                                transforms = new Matrix[tempPlayer.ButtonModel.Bones.Count];
                                tempPlayer.ButtonModel.CopyAbsoluteBoneTransformsTo(transforms);
                                DrawModel(transforms, tempPlayer.ButtonModel, modelRotation, statusPosition, 0.1f);
                            }

                            playerIndex++;
                        }
                    }
                }

                // Passing the running slot index makes the computer players use the score,
                // multiplier and status slots after the humans.
                DrawAI(playerIndex, gameTime, leadingScore);

                foreach (Object3D particle in particles.Models)
                {
                    DrawModel(particle);
                }

                
                foreach (Object3D model in studioLights)
                {
                    DrawModel(model);
                }

                DrawModel(studioStreamer);

                // Once the game is over and the camera has reached the screen, the standings are
                // rendered once and put on the main screen effect.
                if (gameOver && targetCamera.Position == currentCamera.Position && !scoreScreenSet)
                {
                    //draw scores to a render target
                    
                    RenderMainScreen(spriteBatch);

                    foreach (ModelMesh theMesh in studioModel.Meshes)
                    {
                        foreach (BasicEffect currentEffect in theMesh.Effects)
                        {
                            if (currentEffect.Texture.Width == MAINSCREENWIDTH && currentEffect.Texture.Height == MAINSCREENHEIGHT)
                            {
                                currentEffect.Texture = qTexture;
                            }
                        }
                    }
                    
                    scoreScreenSet = true;
                }

                //Draw the screen over the top of the scoreboard if video is playing
                if (videoPlayer.State == MediaState.Playing)
                {

                    // While a video plays, its current frame replaces the main screen texture on
                    // every draw.
                    foreach (ModelMesh theMesh in studioModel.Meshes)
                    {
                        foreach (BasicEffect currentEffect in theMesh.Effects)
                        {
                            if (currentEffect.Texture.Width == MAINSCREENWIDTH && currentEffect.Texture.Height == MAINSCREENHEIGHT)
                            {
                                currentEffect.Texture = videoPlayer.GetTexture();
                            }
                        }
                    }
                }

                
                else if (!gameOver)
                {


                    // Otherwise the screen shows the normal texture before the advert and the
                    // advert texture after it. Once the game is over neither case applies, so the
                    // standings stay on the screen.
                    Texture2D tempTexture = mainScreenAdTexture;

                    //set the main screen texture to advert 
                    if (!sponsorPlayed)
                    {
                        tempTexture = mainScreenTexture;
                    }
                    else
                    {
                        tempTexture = mainScreenAdTexture;
                    }

                    foreach (ModelMesh theMesh in studioModel.Meshes)
                    {
                        foreach (BasicEffect currentEffect in theMesh.Effects)
                        {
                            if (currentEffect.Texture.Width == MAINSCREENWIDTH && currentEffect.Texture.Height == MAINSCREENHEIGHT)
                            {                        
                                currentEffect.Texture = tempTexture;
                            }
                        }
                    }
                }

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // Answer reveal: from marking until the end-of-question pause ends, the correct
                // answer is shown with its button.
                if (endOfQuestionPause && waitForAnswerElapsed >= TIMEBEFOREANSWER)
                {
                    
                    // Starts at the viewport centre, nudged down by 2.5 glyph heights, then
                    // shifted up and left by half of a box 1.5 times the size of the text.
                    Vector2 answerPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2 + calibri24.MeasureString("X").Y * 2.5f);

                    int w = (int)(calibri24.MeasureString(correctAnswer).X * 1.5f);
                    int h = (int)(calibri24.MeasureString(correctAnswer).Y * 1.5f);

                    answerPosition.X -= w / 2;
                    answerPosition.Y -= h / 2;

                    // The box is widened by the width of one button icon so the icon and the text
                    // both fit, and made 1.2 times the scaled text height.
                    Rectangle messageBox = new Rectangle((int)answerPosition.X, (int)answerPosition.Y, w + ScreenManager.SmallA.Width, (int)(h * 1.2));

                    spriteBatch.Draw(ScreenManager.MessageBox, messageBox, Color.White);

                    answerPosition.X += (int)(calibri24.MeasureString(correctAnswer).X * 0.25f);
                    answerPosition.Y += (int)(calibri24.MeasureString(correctAnswer).Y * 0.35f);

                    Texture2D temporaryTexture = ScreenManager.SmallX;

                    // The button icon is found by matching correctAnswer's text against the four
                    // answers; X is the default.
                    if (correctAnswer == currentAnswer3)
                    {
                        temporaryTexture = ScreenManager.SmallX;
                    }
                    else if (correctAnswer == currentAnswer4)
                    {
                        temporaryTexture = ScreenManager.SmallY;
                    }
                    else if (correctAnswer == currentAnswer1)
                    {
                        temporaryTexture = ScreenManager.SmallA;
                    }
                    else if (correctAnswer == currentAnswer2)
                    {
                        temporaryTexture = ScreenManager.SmallB;
                    }

                    ButtonHelper.Draw(temporaryTexture, correctAnswer, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, answerPosition, calibri24, Color.Yellow);
                }

                if (gameOver && scoreScreenSet && playersShown && audienceShown)
                {
                    if (currentCameraOn == CameraOn.Splash)
                    {
                        spriteBatch.Draw(splash, ScreenManager.Graphics.GraphicsDevice.Viewport.TitleSafeArea, Color.White);
                    }

                    if (currentCameraOn == CameraOn.BetweenQuestions)
                    {
                        // The '#' in the formatted resource is drawn by DrawText as the A button
                        // icon.
                        string tempString = String.Format(Resources.PressToContinue, "#");

                        Vector2 textPosition = new Vector2(ScreenManager.ViewPort.Width / 2 - (calibri50.MeasureString(tempString).X / 2), (float)(ScreenManager.ViewPort.TitleSafeArea.Y + ScreenManager.ViewPort.TitleSafeArea.Height - (ScreenManager.MessageBox.Height / 2)));
                        DrawText(tempString, textPosition, ref spriteBatch, ref calibri50);
                    }
                }

                // The next-question prompt appears once the wait before A is over and the answers
                // view has closed.
                if (currentCameraOn == CameraOn.BetweenQuestions && pressAElapsed >= PRESSAPAUSE && elapsedAnswersPause >= SHOWANSWERSPAUSE && !gameOver)
                {
                    string tempString = String.Format(Resources.NextQuestion, "#");

                    Vector2 textPosition = new Vector2(ScreenManager.ViewPort.Width / 2 - (calibri50.MeasureString(tempString).X / 2), (float)(ScreenManager.ViewPort.TitleSafeArea.Y + ScreenManager.ViewPort.TitleSafeArea.Height - (ScreenManager.MessageBox.Height / 2)));
                    DrawText(tempString, textPosition, ref spriteBatch, ref calibri50);
                }

                if (showConsole)
                {
                    spriteBatch.Draw(console, consolePosition, Color.White);

                    string QuestionString = Text.SplitText(currentQuestion, 965, calibri24);
                    Vector2 QuestionPosition = new Vector2(consolePosition.X + 160, consolePosition.Y + 35);
                    spriteBatch.DrawString(calibri24, QuestionString, QuestionPosition, Color.White);

                    clock.Draw(gameTime, spriteBatch);

                    // The countdown is shown in points rather than seconds, as (int)(100 / 12 *
                    // timeLeft), so 6 seconds left shows 50.
                    string t = ((int)((100.0 / TIMERTIME) * timeLeft)).ToString();

                    spriteBatch.DrawString(calibri28, t, consolePosition + new Vector2((float)(console.Width / 2 - calibri24.MeasureString(t).X / 2 - 5), (float)(console.Height / 2 - 105)), Color.Yellow);

                    // The answers appear together with the moment HandleInput starts accepting
                    // them.
                    if (questionDisplayElapsed >= DISPLAYQUESTIONFOR)
                    {
                        string A3String = Text.SplitText(currentAnswer3, 450, calibri22);
                        string A4String = Text.SplitText(currentAnswer4, 510, calibri22);
                        string A1String = Text.SplitText(currentAnswer1, 510, calibri22);
                        string A2String = Text.SplitText(currentAnswer2, 510, calibri22);

                        ButtonHelper.Draw(xTex, A3String, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Left, ScreenManager.ButtonConfig.GetButtonPosition(Buttons.X), calibri22, Color.White);
                        ButtonHelper.Draw(yTex, A4String, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, ScreenManager.ButtonConfig.GetButtonPosition(Buttons.Y), calibri22, Color.White);
                        ButtonHelper.Draw(aTex, A1String, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Left, ScreenManager.ButtonConfig.GetButtonPosition(Buttons.A), calibri22, Color.White);
                        ButtonHelper.Draw(bTex, A2String, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, ScreenManager.ButtonConfig.GetButtonPosition(Buttons.B), calibri22, Color.White);
                    }
                }

                spriteBatch.End();
            }
            else
            {
                // Audience scene.
                audience.Draw(gameTime);

                //Draw the crew floor.
                DrawModel(crewFloor);
                DrawModel(audienceStreamer);

                // The camera crew avatars are skipped while the system Guide is open.
                if (!Guide.IsVisible)
                {
                    
                    cameraDude1.Draw(gameTime, currentCamera, aspectRatio, false);
                    cameraDude2.Draw(gameTime, currentCamera, aspectRatio, false);
                    cameraDude3.Draw(gameTime, currentCamera, aspectRatio, false);
                }
                

                foreach (Object3D model in lightingRig)
                {
                    DrawModel(model);
                }

                foreach (Object3D model in standingLamp)
                {
                    DrawModel(model);
                }

                foreach (Object3D model in audienceLights)
                {
                    DrawModel(model);
                }
            }

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }

        /// <summary>
        /// Draws the green football over a slot's lectern; its position is scaled by 0.05, so a Z
        /// of 234.4 lands near 11.7.
        /// </summary>
        private void DrawLeadingIndicator(int currentPlayer)
        {
            Matrix[] transforms = new Matrix[multiplierModelGreen.Bones.Count];
            multiplierModelGreen.CopyAbsoluteBoneTransformsTo(transforms);
            DrawModel(transforms, multiplierModelGreen, leadingModelRotation, leadingIndicatorPositions[currentPlayer], 0.05f);
        }

        /// <summary>
        /// A new render target and depth buffer are created on every call, and the previous ones
        /// disposed. The device's depth buffer is swapped for one that matches the target size
        /// and restored afterwards.
        /// </summary>
        private void RenderMainScreen(SpriteBatch spriteBatch)
        {
            if (scoreRenderTarget != null)
                scoreRenderTarget.Dispose();
            // Recreates the target on every call, freeing the previous one first.
            scoreRenderTarget = new RenderTarget2D(
                ScreenManager.GraphicsDevice,
                MAINSCREENWIDTH,
                MAINSCREENHEIGHT,
                1, //number of mipmap levels
                ScreenManager.GraphicsDevice.DisplayMode.Format,
                ScreenManager.GraphicsDevice.DepthStencilBuffer.MultiSampleType,
                ScreenManager.GraphicsDevice.PresentationParameters.MultiSampleQuality);

            DepthStencilBuffer dsb = new DepthStencilBuffer(ScreenManager.GraphicsDevice,
                                                      scoreRenderTarget.Width,
                                                      scoreRenderTarget.Height,
                                                      DepthFormat.Depth24Stencil8,
                                                      ScreenManager.GraphicsDevice.DepthStencilBuffer.MultiSampleType,
                                                      ScreenManager.GraphicsDevice.DepthStencilBuffer.MultiSampleQuality);

            // The device depth buffer is swapped for one the size of the target, and the original
            // is put back afterwards.
            DepthStencilBuffer olddsb = ScreenManager.GraphicsDevice.DepthStencilBuffer;
            ScreenManager.GraphicsDevice.DepthStencilBuffer = dsb;

            ScreenManager.GraphicsDevice.SetRenderTarget(0, scoreRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred,
                                   SaveStateMode.SaveState);


            string outputString = "";

            // One line per contestant in standings order, for example "Name - 120".
            foreach (score tempScore in playerScores)
            {
                outputString += tempScore.GamerTag + " - " + tempScore.Score + "\n";
            }

            Vector2 resultsPosition = new Vector2(75, 100);
            spriteBatch.DrawString(calibri50, outputString, resultsPosition, Color.White);

            // A football icon at one eighth size sits to the left of the first line: a
            // 256-pixel-wide image becomes 32 wide, with its left edge at 75 - 40 = 35.
            int reduceBy = 8;

            spriteBatch.Draw(ScreenManager.Football,
                            new Rectangle((int)(resultsPosition.X - (ScreenManager.Football.Width/reduceBy) * 1.25f),
                                        (int)(resultsPosition.Y + (calibri50.MeasureString("X").Y / 2) - (ScreenManager.Football.Height/reduceBy)/2),
                                        ScreenManager.Football.Width / reduceBy,
                                        ScreenManager.Football.Height / reduceBy),
                                        Color.White);

            spriteBatch.End();

            ScreenManager.GraphicsDevice.DepthStencilBuffer = olddsb;
            dsb.Dispose();

            // Detaching the target before GetTexture lets the texture hold the drawn standings.
            ScreenManager.GraphicsDevice.SetRenderTarget(0, null);
            qTexture = scoreRenderTarget.GetTexture();
        }

        /// <summary>
        /// Renders "current/total", such as "3/10", into the 100 by 60 target used as hTexture,
        /// with the same swap-and-restore steps as RenderMainScreen.
        /// </summary>
        private void RenderLecternPanel(SpriteBatch spriteBatch)
        {
            if (hostLecternRenderTarget != null)
                hostLecternRenderTarget.Dispose();
            hostLecternRenderTarget = new RenderTarget2D(
                ScreenManager.GraphicsDevice,
                (int)HOSTSCREENWIDTH,
                (int)HOSTSCREENHEIGHT,
                1, //number of mipmap levels
                ScreenManager.GraphicsDevice.DisplayMode.Format,
                ScreenManager.GraphicsDevice.DepthStencilBuffer.MultiSampleType,
                ScreenManager.GraphicsDevice.PresentationParameters.MultiSampleQuality);

            DepthStencilBuffer dsb = new DepthStencilBuffer(ScreenManager.GraphicsDevice,
                                                                 hostLecternRenderTarget.Width,
                                                                 hostLecternRenderTarget.Height,
                                                                 DepthFormat.Depth24Stencil8,
                                                                 ScreenManager.GraphicsDevice.DepthStencilBuffer.MultiSampleType,
                                                                 ScreenManager.GraphicsDevice.DepthStencilBuffer.MultiSampleQuality);

            DepthStencilBuffer olddsb = ScreenManager.GraphicsDevice.DepthStencilBuffer;

            ScreenManager.GraphicsDevice.DepthStencilBuffer = dsb;

            ScreenManager.GraphicsDevice.SetRenderTarget(0, hostLecternRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred,
                                   SaveStateMode.SaveState);

            spriteBatch.DrawString(calibri10, currentQuestionNumber + @"/" + numQuestions, new Vector2(40, 20), Color.White);

            spriteBatch.End();

            ScreenManager.GraphicsDevice.DepthStencilBuffer = olddsb;
            dsb.Dispose();

            ScreenManager.GraphicsDevice.SetRenderTarget(0, null);
            hTexture = hostLecternRenderTarget.GetTexture();
        }

        /// <summary>
        /// Draws a model with rotation, translation and a uniform scale. The scale is applied last,
        /// after the translation, so the position is scaled too: a position of (0, 0, 100) at scale
        /// 0.1 ends up at (0, 0, 10).
        /// </summary>
        private void DrawModel(Matrix[] transforms, Model model, Vector3 rotation, Vector3 position, float scale)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Enable the default BasicEffect lighting system.
                    effect.EnableDefaultLighting();

                    effect.World =
                        transforms[mesh.ParentBone.Index] *
                        Matrix.CreateRotationY(rotation.Y) *
                        Matrix.CreateRotationX(rotation.X) *
                        Matrix.CreateRotationZ(rotation.Z) *
                        Matrix.CreateTranslation(position) *
                        Matrix.CreateScale(scale);

                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target,
                                                                             currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                                                                            aspectRatio, 1f, 10000.0f);
                }
                mesh.Draw();
                
            }
        }

        /// <summary>
        /// Draws an Object3D with the scale applied first, then the Y rotation, then the
        /// translation, so its Position is used as given, in world units.
        /// </summary>
        private void DrawModel(Object3D theObject)
        {
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    effect.World =
                        transforms[mesh.ParentBone.Index] *
                        Matrix.CreateScale(theObject.Scale) *
                        Matrix.CreateRotationY(theObject.Rotation) *
                        Matrix.CreateTranslation(theObject.Position);

                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target,
                                                                             currentCamera.Up);

                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                                                                            aspectRatio, 1f, 10000.0f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Ends the answering period before marking. Each contestant gets a waiting animation and,
        /// in place of the status icon, the button model of the answer they chose, or nothing. The
        /// method then stops the clock, starts endOfQuestionPause, and pauses the ticking and the
        /// heartbeat.
        /// </summary>
        private void PreMarkAnswers()
        {
            int index = 0;

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude tempPlayer = gamer.Tag as AvatarDude;
                    tempPlayer.AnimationIndex = 0;
                    tempPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(tempPlayer.SetWaitingAnimation()));

                    tempPlayer.StatusModel = null;

                    // Matching compares the answer text against the four answers in A, B, X, Y
                    // order.
                    if (tempPlayer.CurrentAnswer == currentAnswer1)
                    {
                        tempPlayer.ButtonModel = aButton;
                    }
                    else if (tempPlayer.CurrentAnswer == currentAnswer2)
                    {
                        tempPlayer.ButtonModel = bButton;
                    }
                    else if (tempPlayer.CurrentAnswer == currentAnswer3)
                    {
                        tempPlayer.ButtonModel = xButton;
                    }
                    else if (tempPlayer.CurrentAnswer == currentAnswer4)
                    {
                        tempPlayer.ButtonModel = yButton;
                    }
                    else
                    {
                        tempPlayer.ButtonModel = null;
                    }

                    gamer.Tag = tempPlayer;
                }

                index++;
            }

            index = 0;

            foreach (AvatarDude tempPlayer in aiPlayers)
            {
                tempPlayer.AnimationIndex = 0;
                tempPlayer.SetNoBlendingAnimation(tempPlayer.SetWaitingAnimation());

                tempPlayer.StatusModel = null;

                if (tempPlayer.CurrentAnswer == currentAnswer1)
                {
                    tempPlayer.ButtonModel = aButton;
                }
                else if (tempPlayer.CurrentAnswer == currentAnswer2)
                {
                    tempPlayer.ButtonModel = bButton;
                }
                else if (tempPlayer.CurrentAnswer == currentAnswer3)
                {
                    tempPlayer.ButtonModel = xButton;
                }
                else if (tempPlayer.CurrentAnswer == currentAnswer4)
                {
                    tempPlayer.ButtonModel = yButton;
                }
                else
                {
                    tempPlayer.ButtonModel = null;
                }

                index++;
            }

            // Update marks the answers once TIMEBEFOREANSWER has passed from this point.
            endOfQuestionPause = true;
            clock.Stop();
            waitForAnswerElapsed = 0f;

            if (ticking.IsPlaying)
            {
                ticking.Pause();
                ScreenManager.ChangeTickingVolume(ScreenManager.GameSettings.SFXVolume);
                tickingVolumeIncrease = false;
            }

            if (heartBeat.IsPlaying)
            {
                heartBeat.Pause();
            }
        }

        /// <summary>
        /// Highest score among all contestants; 0 if every score is 0 or there are no contestants.
        /// </summary>
        private int LeadingScore()
        {
            int currentHighScore = 0;

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude tempPlayer = gamer.Tag as AvatarDude;
                    if (tempPlayer.Score > currentHighScore)
                    {
                        currentHighScore = tempPlayer.Score;
                    }
                }
            }

            foreach (AvatarDude tempPlayer in aiPlayers)
            {
                if (tempPlayer.Score > currentHighScore)
                {
                    currentHighScore = tempPlayer.Score;
                }
            }

            return currentHighScore;
        }

        /// <summary>
        /// Marks every contestant against correctAnswer, once per question. It adds the locked
        /// potential score for correct players, keeps the streak and the correct and incorrect
        /// counts, swaps icons to tick or cross, and picks animations. Streaks of SPECIALBONUSCOUNT
        /// or more earn the bonus and a football burst, and the number correct then drives the
        /// audience mood, the host's reaction and the sound.
        /// </summary>
        private void MarkAnswers()
        {

            // A 1-based slot counter shared with MarkAIAnswers through ref, so the computer
            // players continue after the humans; afterwards, AvatarDudeIndex - 1 is the contestant
            // count.
            int AvatarDudeIndex = 1;
            int numCorrect = 0;

            bool playWoohoo = false;

            answersMarked = true;

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude tempPlayer = gamer.Tag as AvatarDude;

                    // An empty answer from a player who never locked in does not match, so it
                    // counts as incorrect and resets the streak.
                    if (tempPlayer.CurrentAnswer == correctAnswer)
                    {
                        tempPlayer.Score += tempPlayer.PotentialScore;
                        tempPlayer.PotentialScore = 0;
                        numCorrect++;
                        tempPlayer.NumCorrectAnswers++;
                        tempPlayer.CurrentStreakCount++;
                        tempPlayer.AnimationIndex = 0;
                        tempPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(tempPlayer.SetHappyAnimation()));
                        tempPlayer.ButtonModel = null;
                        tempPlayer.StatusModel = tick;
                    }
                    else
                    {
                        tempPlayer.NumIncorrectAnswers++;
                        tempPlayer.CurrentStreakCount = 0;
                        tempPlayer.PotentialScore = 0;
                        tempPlayer.AnimationIndex = 0;
                        tempPlayer.SetBlendedAnimation(new AvatarBlendedAnimation(tempPlayer.SetSadAnimation()));
                        tempPlayer.ButtonModel = null;
                        tempPlayer.StatusModel = cross;
                    }

                    // The bonus applies at every correct marking while the streak stays at five or
                    // more, so five, six and seven in a row each earn 100 extra. An incorrect
                    // answer resets the streak to 0 before this test.
                    if (tempPlayer.CurrentStreakCount >= SPECIALBONUSCOUNT)
                    {
                        for (int i = 0; i < NUMPARTICLES; i++)
                        {
                            // The burst comes from the player's own slot in particlePositions,
                            // with each football model chosen at random.
                            particles.ReleaseParticles(1, particlePositions[AvatarDudeIndex - 1], particleModels[random.Next(particleModels.Count)]);
                        }


                        tempPlayer.Score += SPECIALBONUS;
                        playWoohoo = true;
                    }

                    // Clearing the answer frees the player to lock in on the next question.
                    tempPlayer.CurrentAnswer = "";
                    gamer.Tag = tempPlayer;
                    AvatarDudeIndex++;
                }
            }

            MarkAIAnswers(ref AvatarDudeIndex, ref numCorrect, ref playWoohoo);

            if (playWoohoo)
            {
                ScreenManager.PlayWooHoo();
                ScreenManager.SoundBank.PlayCue("kazoo");
            }

            // The audience mood gets the number correct and the total number of contestants.
            audience.SetEmotions(numCorrect, AvatarDudeIndex - 1);

            elapsedAnswersPause = 0f;
            showAnswers = true;

            ScreenManager.SoundBank.PlayCue("answerfanfare");

            // No one was right: the host looks confused and one of 11 remarks is picked with
            // random.Next(11).
            if (numCorrect == 0)
            {
                showHost.SetNoBlendingAnimation(new AvatarAnimation(AvatarAnimationPreset.MaleConfused));
                ScreenManager.SoundBank.PlayCue("awww");

                int randomSarcasticLine = random.Next(11);

                switch (randomSarcasticLine)
                {
                    case 0:
                        ScreenManager.SoundBank.PlayCue("Get out of here");
                        break;
                    case 1:
                        ScreenManager.SoundBank.PlayCue("I won't tell");
                        break;
                    case 2:
                        ScreenManager.SoundBank.PlayCue("read some books people");
                        break;
                    case 3:
                        ScreenManager.SoundBank.PlayCue("seriously bad");
                        break;
                    case 4:
                        ScreenManager.SoundBank.PlayCue("Seriously no one knew that");
                        break;
                    case 5:
                        ScreenManager.SoundBank.PlayCue("Smelly");
                        break;
                    case 6:
                        ScreenManager.SoundBank.PlayCue("Stinking up the room");
                        break;
                    case 7:
                        ScreenManager.SoundBank.PlayCue("Stinking up the room2");
                        break;
                    case 8:
                        ScreenManager.SoundBank.PlayCue("The less said the better");
                        break;
                    case 9:
                        ScreenManager.SoundBank.PlayCue("Tonights contestants dumb");
                        break;
                    case 10:
                        ScreenManager.SoundBank.PlayCue("you can do better than that");
                        break;
                }
            }
            else if (numCorrect == gamerTags.Count + aiPlayers.Count)
            {
                // Everyone was right: one of 12 remarks plays, the host claps and full applause
                // starts. A mixed result gets mild applause instead.
                int random8 = random.Next(12);

                switch (random8)
                {
                    case 0:
                        ScreenManager.SoundBank.PlayCue("A plus for everyone");
                        break;
                    case 1:
                        ScreenManager.SoundBank.PlayCue("Enough already");
                        break;
                    case 2:
                        ScreenManager.SoundBank.PlayCue("Great job");
                        break;
                    case 3:
                        ScreenManager.SoundBank.PlayCue("mmm not too shabby");
                        break;
                    case 4:
                        ScreenManager.SoundBank.PlayCue("Nice work people");
                        break;
                    case 5:
                        ScreenManager.SoundBank.PlayCue("shockingly good");
                        break;
                    case 6:
                        ScreenManager.SoundBank.PlayCue("Smart cookies");
                        break;
                    case 7:
                        ScreenManager.SoundBank.PlayCue("Stop showing off next question please");
                        break;
                    case 8:
                        ScreenManager.SoundBank.PlayCue("That one is too easy");
                        break;
                    case 9:
                        ScreenManager.SoundBank.PlayCue("Warning smarty pants in the room");
                        break;
                    case 10:
                        ScreenManager.SoundBank.PlayCue("we have book worms");
                        break;
                    case 11:
                        ScreenManager.SoundBank.PlayCue("Your not as dumb as you look");
                        break;
                }

                showHost.SetNoBlendingAnimation(new AvatarAnimation(AvatarAnimationPreset.Clap));
                ScreenManager.StartApplause();
            }
            else
            {
                ScreenManager.StartMildApplause();
            }
        }

        /// <summary>
        /// Same marking as the human loop, but with non-blended animations. plrIdx continues the
        /// slot count, so the particles appear over each computer player's slot.
        /// </summary>
        private void MarkAIAnswers(ref int plrIdx, ref int numCorrect, ref bool playWooHoo)
        {
            foreach (AvatarDude tempPlayer in aiPlayers)
            {
                if (tempPlayer.CurrentAnswer == correctAnswer)
                {
                    tempPlayer.Score += tempPlayer.PotentialScore;
                    tempPlayer.PotentialScore = 0;
                    numCorrect++;
                    tempPlayer.NumCorrectAnswers++;
                    tempPlayer.CurrentStreakCount++;
                    tempPlayer.AnimationIndex = 0;
                    tempPlayer.SetNoBlendingAnimation(tempPlayer.SetHappyAnimation());
                    tempPlayer.ButtonModel = null;
                    tempPlayer.StatusModel = tick;
                }
                else
                {
                    tempPlayer.NumIncorrectAnswers++;
                    tempPlayer.CurrentStreakCount = 0;
                    tempPlayer.PotentialScore = 0;
                    tempPlayer.AnimationIndex = 0;
                    tempPlayer.SetNoBlendingAnimation(tempPlayer.SetSadAnimation());
                    tempPlayer.ButtonModel = null;
                    tempPlayer.StatusModel = cross;
                }

                if (tempPlayer.CurrentStreakCount >= SPECIALBONUSCOUNT)
                {
                    for (int i = 0; i < NUMPARTICLES; i++)
                    {
                        particles.ReleaseParticles(1, particlePositions[plrIdx - 1], particleModels[random.Next(particleModels.Count)]);
                    }

                    tempPlayer.Score += SPECIALBONUS;
                    playWooHoo = true;
                }

                tempPlayer.CurrentAnswer = "";
                plrIdx++;
            }
        }


        /// <summary>
        /// Loads the models and textures and sets up the static scene, cameras, host and timer
        /// clock. The objects in each scene group share position, rotation and scale, so their
        /// separate pieces line up.
        /// </summary>
        private void LoadAssets()
        {

            //load numbers

            for (int i = 0; i < 10; i++)
            {
                // Loaded from 0 to 9 in order, so the list index equals the digit.
                numbers.Add(content.Load<Model>(@"Assets\3DModels\numbers\" + i));
            }

            //set crew floor

            crewFloor = new Object3D();
            crewFloor.Model = content.Load<Model>(@"Assets\3DModels\floor\crew_floor");
            crewFloor.Position = new Vector3(0.2517971f, -9.787427f, 2.4f);
            crewFloor.Rotation = 0.15000018f;
            crewFloor.Scale = 1.35f;

            // The rig's three models share one placement, so they stack as one object.
            Vector3 lightingRigPosition = new Vector3(1.448355f, 5.440057f, 9.299999f);
            float lightingRigRotation = 0.2f;
            float lightingRigScale = 0.5f;

            Object3D temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\lightingrig\rig");
            temp.Position = lightingRigPosition;
            temp.Rotation = lightingRigRotation;
            temp.Scale = lightingRigScale;

            lightingRig.Add(temp);

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\lightingrig\rig_lamps");
            temp.Position = lightingRigPosition;
            temp.Rotation = lightingRigRotation;
            temp.Scale = lightingRigScale;

            lightingRig.Add(temp);

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\lightingrig\rig_spotlights");
            temp.Position = lightingRigPosition;
            temp.Rotation = lightingRigRotation;
            temp.Scale = lightingRigScale;

            lightingRig.Add(temp);

            Vector3 standingLampPosition = new Vector3(-20.58681f, -7.0970225f, 0f);
            float standingLampRotation = 6.9999957f;
            float standingLampScale = 0.2f;

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\standinglamp\standing_lamp");
            temp.Position = standingLampPosition;
            temp.Rotation = standingLampRotation;
            temp.Scale = standingLampScale;

            standingLamp.Add(temp);

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\standinglamp\standing_lamp_spotlight");
            temp.Position = standingLampPosition;
            temp.Rotation = standingLampRotation;
            temp.Scale = standingLampScale;

            standingLamp.Add(temp);

            Vector3 studioLightPosition = new Vector3(0, 6, -5);
            float studioLightRotation = 0f;

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\studiolights\studio_projectors");
            temp.Position = studioLightPosition;
            temp.Rotation = studioLightRotation;
            temp.Scale = lightingRigScale;

            studioLights.Add(temp);

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\studiolights\studio_spotlights");
            temp.Position = studioLightPosition;
            temp.Rotation = studioLightRotation;
            temp.Scale = lightingRigScale;

            studioLights.Add(temp);

            Vector3 audienceLightPosition = new Vector3(0, 0, 0);
            float audienceLightRotation = 0f;

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\audiencelights\audience_projectors");
            temp.Position = audienceLightPosition;
            temp.Rotation = audienceLightRotation;
            temp.Scale = lightingRigScale;

            audienceLights.Add(temp);

            temp = new Object3D();
            temp.Model = content.Load<Model>(@"Assets\3DModels\audiencelights\audience_spotlights");
            temp.Position = audienceLightPosition;
            temp.Rotation = audienceLightRotation;
            temp.Scale = lightingRigScale;

            audienceLights.Add(temp);


            //load audience streamer 

            audienceStreamer.Model = content.Load<Model>(@"Assets\3DModels\streamers\flag_streamer_audience");
            audienceStreamer.Position = new Vector3(-3.621066f, -0.72255f, -21.30005f);

            //load main objects

            studioStreamer.Model = content.Load<Model>(@"Assets\3DModels\streamers\flag_streamer_studio");
            studioStreamer.Position = new Vector3(0.04998754f, 2.0730793f, 5.899995f);

            //Main Screen Textures
            mainScreenTexture = content.Load<Texture2D>(@"Assets\3DModels\texture_main_screen");
            mainScreenAQTexture = content.Load<Texture2D>(@"Assets\3DModels\texture_main_screen");
            mainScreenAdTexture = content.Load<Texture2D>(@"Assets\backgrounds\AQ_maths_ad_v2");

            // Footballs 1 to 4 form the particle pool, and random.Next(particleModels.Count) picks
            // among them.
            for (int i = 1; i < 5; i++)
                particleModels.Add(content.Load<Model>(@"Assets\3DModels\particles\footballs\football_" + i));

            studioModel = content.Load<Model>(@"Assets\3DModels\quizgame_studio_v2");
            lecternsModel = content.Load<Model>(@"Assets\3DModels\quizgame_lecterns_v2");

            tick = content.Load<Model>(@"Assets\3DModels\status\tick");
            cross = content.Load<Model>(@"Assets\3DModels\status\cross");
            padlock = content.Load<Model>(@"Assets\3DModels\status\padlock");
            questionMark = content.Load<Model>(@"Assets\3DModels\status\questionmark");

            aButton = content.Load<Model>(@"Assets\3DModels\buttons\button_A");
            bButton = content.Load<Model>(@"Assets\3DModels\buttons\button_B");
            xButton = content.Load<Model>(@"Assets\3DModels\buttons\button_X");
            yButton = content.Load<Model>(@"Assets\3DModels\buttons\button_Y");

            // The red and green multipliers reuse football models 2 and 4.
            multiplierModelRed = content.Load<Model>(@"Assets\3DModels\particles\footballs\football_2");
            multiplierModelGreen = content.Load<Model>(@"Assets\3DModels\particles\footballs\football_4");

            // Any avatar already attached to a participant starts out showing a question mark.
            foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(signedInGamer.Gamertag))
                {
                    AvatarDude tempPlayer = signedInGamer.Tag as AvatarDude;
                    if (tempPlayer != null)
                    {
                        tempPlayer.StatusModel = questionMark;
                    }
                }
            }

            foreach (AvatarDude tempPlayer in aiPlayers)
            {
                tempPlayer.StatusModel = questionMark;
            }

            //set up camera & aspect ratio

            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;
            showHost.Description = new AvatarDescription(showHost.GetHostReferee());
            showHost.Renderer = new AvatarRenderer(showHost.Description);

            //set up multiple cameras

            mainCamera = new Camera3D();
            mainCamera.Name = "Contestants Close Camera";
            mainCamera.Target = new Vector3(0f, -1f, 0f);
            mainCamera.Position = new Vector3(4.009792f, 5.923428f, 26.20025f);
            
            startCamera = new Camera3D();
            startCamera.Name = "Start Camera";
            startCamera.Target = new Vector3(23.68707f, 6.069896f, 26.20025f);
            startCamera.Position = new Vector3(0f, 20f, 50f);

            closeCamera = new Camera3D();
            closeCamera.Name = "Original Camera";
            closeCamera.Target = new Vector3(0f, -5f, 0f);
            closeCamera.Position = new Vector3(0f, 20f, 50f);

            screenCamera = new Camera3D();
            screenCamera.Name = "Screen Camera";
            screenCamera.Target = new Vector3(0, 2.378488f, -29.30008f);
            screenCamera.Position = new Vector3(0.1285466f, 2.857274f, -3.099813f);
            
            // The show begins on the close contestants camera, with current and target equal, so
            // no easing is needed.
            currentCamera = mainCamera;
            targetCamera = mainCamera;

            showHost.SetNoBlendingAnimation(showHost.SetJusChillinAnimation());
            showHost.Rotation = new Vector3(0f, 2.3537033f, 0f);
            showHost.Position = new Vector3(1.763278f, -0.3814937f, 2.380486f);
            //set up textures

            gradient = content.Load<Texture2D>(@"Assets\textures\10x10");
            console = content.Load<Texture2D>(@"Assets\newConsole");
            aTex = content.Load<Texture2D>(@"Assets\buttons\A");
            bTex = content.Load<Texture2D>(@"Assets\buttons\B");
            xTex = content.Load<Texture2D>(@"Assets\buttons\X");
            yTex = content.Load<Texture2D>(@"Assets\buttons\Y");

            qTexture = content.Load<Texture2D>(@"Assets\3DModels\big_qmark_texture");
            hTexture = content.Load<Texture2D>(@"Assets\3DModels\texture_question_number");

            // Anchors the console 442 pixels above the bottom of the viewport; the clock is placed
            // relative to it.
            consolePosition = new Vector2(0, ScreenManager.GraphicsDevice.Viewport.Height - 442);

            clock = new Clock(content.Load<Texture2D>(@"Assets\timer_face"),
                                        content.Load<Texture2D>(@"Assets\timer_hand"),
                                        content.Load<Texture2D>(@"Assets\timer_hand_shadow"),
                                        this.consolePosition + new Vector2(console.Width / 2 - 1,console.Height / 2 + 45),
                                        9f);

            cameraDude1.LoadContent(content, random.Next(9));
            cameraDude1.Avatar.Position = new Vector3(-4.466221f, -2.770562f, 1.2f);
            cameraDude1.Camera.Position = new Vector3(-14.53459f, -8.594396f, 4.899998f);
            cameraDude1.Avatar.Scale = 2.5f;
            cameraDude1.Avatar.Rotation.Y = -2.1000001f;
            cameraDude1.Camera.Scale = 0.12f;
            cameraDude1.Camera.Rotation = 2.5999997f;

            cameraDude2.LoadContent(content, random.Next(9));
            cameraDude2.Avatar.Position = new Vector3(5.026114f, -2.770562f, -0.3000001f);
            cameraDude2.Camera.Position = new Vector3(16.49211f, -8.594396f, -0.3999994f);
            cameraDude2.Avatar.Scale = 2.5f;
            cameraDude2.Avatar.Rotation.Y = -4.2999983f;
            cameraDude2.Camera.Scale = 0.12f;
            cameraDude2.Camera.Rotation = 7.1999955f;

            cameraDude3.LoadContent(content, random.Next(9));
            cameraDude3.Avatar.Position = new Vector3(-2.97106f, -2.770562f, 1.1f);
            cameraDude3.Camera.Position = new Vector3(-9.713684f, -8.594396f, 2.000001f);
            cameraDude3.Avatar.Scale = 2.5f;
            cameraDude3.Avatar.Rotation.Y = 0.09999987f;
            cameraDude3.Camera.Scale = 0.12f;
            cameraDude3.Camera.Rotation = 10.600004f;

        }

        /// <summary>
        /// Draws a score digit by digit from its decimal text. Each digit model steps 5 units to
        /// the right before scaling, which is 0.3 world units at 0.06, so a score of 275 draws
        /// models 2, 7 and 5 at X, X + 5 and X + 10.
        /// </summary>
        private void DrawScore(int num, Vector3 position)
        {
            //split num into array
            int[] digits = new int[num.ToString().Length];

            for (int i = 0; i < num.ToString().Length; i++)
            {
                digits[i] = int.Parse(num.ToString().Substring(i, 1));

                Matrix[] transforms = new Matrix[numbers[digits[i]].Bones.Count];
                numbers[digits[i]].CopyAbsoluteBoneTransformsTo(transforms);

                DrawModel(transforms, numbers[digits[i]], Vector3.Zero, position, 0.06f);

                position.X += 5;
            }
        }

        /// <summary>
        /// Shows the current streak as up to SPECIALBONUSCOUNT footballs, each one model diameter
        /// to the left of the previous one. All are red below five and all green at five or more,
        /// so a streak of 7 is capped to 5 and shows five green, and 0 shows nothing.
        /// </summary>
        private void DrawMultiplier(Vector3 position, int streakCount)
        {
            Model multiplierModel;
            Vector3 iteratedPosition = position;

            if (streakCount > SPECIALBONUSCOUNT)
                streakCount = SPECIALBONUSCOUNT;

            for (int i = 0; i < streakCount; i++)
            {
                if (streakCount == SPECIALBONUSCOUNT)
                    multiplierModel = multiplierModelGreen;
                else
                    multiplierModel = multiplierModelRed;

                Matrix[] transforms = new Matrix[multiplierModel.Bones.Count];
                multiplierModel.CopyAbsoluteBoneTransformsTo(transforms);

                // The width comes from the first mesh's bounding sphere, and the shift is made
                // before DrawModel scales the position.
                float width = multiplierModel.Meshes[0].BoundingSphere.Radius * 2 ;
                
                if(i != 0)
                    iteratedPosition.X -= width;

                DrawModel(transforms, multiplierModel, Vector3.Zero, iteratedPosition, 0.015f);
            }
        }

        /// <summary>
        /// Draws the computer players in slots numPlayers onward, with the same leader, score,
        /// multiplier and icon steps as the human loop in Draw.
        /// </summary>
        private void DrawAI(int numPlayers, GameTime gameTime, int leadingScore)
        {
            int currentAI = 0;
            Vector3 statusPosition = Vector3.Zero;

            foreach (AvatarDude tempPlayer in aiPlayers)
            {
                tempPlayer.Draw(gameTime, false);

                if (tempPlayer.Score == leadingScore && tempPlayer.Score > 0)
                {
                    DrawLeadingIndicator(numPlayers+currentAI);
                }

                DrawScore(tempPlayer.Score, scorePositions[numPlayers + currentAI]);

                DrawMultiplier(multiplierPositions[numPlayers + currentAI], tempPlayer.CurrentStreakCount);

                switch (numPlayers + currentAI)
                {
                    case 0:
                        statusPosition = new Vector3(p1Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p1Status.Z);
                        break;
                    case 1:
                        statusPosition = new Vector3(p2Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p2Status.Z);
                        break;
                    case 2:
                        statusPosition = new Vector3(p3Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p3Status.Z);
                        break;
                    case 3:
                        statusPosition = new Vector3(p4Status.X, tempPlayer.Position.Y + (((tempPlayer.Description.Height * tempPlayer.Scale) * tempPlayer.Scale) * 2 + (tempPlayer.Scale * tempPlayer.Scale)), p4Status.Z);
                        break;
                    default:
                        statusPosition = p1Status;
                        break;
                }

                if (tempPlayer.StatusModel != null)
                {
                    Matrix[] transforms = new Matrix[tempPlayer.StatusModel.Bones.Count];
                    tempPlayer.StatusModel.CopyAbsoluteBoneTransformsTo(transforms);
                    DrawModel(transforms, tempPlayer.StatusModel, modelRotation, statusPosition, 0.1f);
                }

                if (tempPlayer.ButtonModel != null)
                {
                    Matrix[] transforms = new Matrix[tempPlayer.ButtonModel.Bones.Count];
                    tempPlayer.ButtonModel.CopyAbsoluteBoneTransformsTo(transforms);
                    DrawModel(transforms, tempPlayer.ButtonModel, modelRotation, statusPosition, 0.1f);
                }

                currentAI++;
            }
        }

        /// <summary>
        /// Draws the red football at scale 0.04, which also scales the position.
        /// </summary>
        private void DrawParticle(Vector3 position)
        {
            Matrix[] transforms = new Matrix[multiplierModelRed.Bones.Count];
            multiplierModelRed.CopyAbsoluteBoneTransformsTo(transforms);

            DrawModel(transforms, multiplierModelRed, Vector3.Zero, position, 0.04f);
        }

        /// <summary>
        /// Linear search of gamerTags; every per-player loop here uses it to skip signed-in gamers
        /// who are not in this game.
        /// </summary>
        bool IsTakingPart(string tag)
        {
            foreach (string gamer in gamerTags)
            {
                if (tag == gamer)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the computer players toward the humans' lifetime accuracy. Each participant with
        /// a stats record adds correct / (correct + incorrect), stored totals plus this game, and
        /// the sum is averaged over gamerTags.Count, turned into a percentage and clamped to
        /// 60..100. Computer player i is raised to that value minus 5 * i if it is below it; levels
        /// are never lowered here.
        /// </summary>
        private void UpdateAI()
        {
            float score = 0;
            //get the average score for all players

            Record record = new Record();

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude tempPlayer = gamer.Tag as AvatarDude;

                    float lifeTimeCorrect = 0f;
                    float lifeTimeIncorrect = 0f;

                    record = new Record();

                    record = ScreenManager.GetPlayerStats(gamer.Gamertag);

                    if (record != null)
                    {
                        lifeTimeCorrect = tempPlayer.NumCorrectAnswers + record.Correct;
                        lifeTimeIncorrect = tempPlayer.NumIncorrectAnswers + record.Incorrect;

                        // Adds this player's lifetime accuracy, counting stored stats plus this
                        // game so far. For example, 30 correct and 10 incorrect gives 30 / 40 =
                        // 0.75; no answers at all gives 0.
                        score += (lifeTimeCorrect / Math.Max(1f, lifeTimeCorrect + lifeTimeIncorrect));
                    }

                }
            }

            // Participants without a stats record still count in the divisor. Two players at 0.75
            // and 0.5 give (1.25 / 2) * 100 = 62.5, and a single player at 0.4 gives 40, which is
            // clamped up to 60.
            score /= gamerTags.Count;
            score *= 100;

            score = MathHelper.Clamp(score, MINAI, 100);

            

            for (int i = 0; i < aiPlayers.Count; i++)
            {
                float sc = score - AIDIFFERENCE * i;
                if (aiPlayers[i].AILevel < sc)
                {
                    aiPlayers[i].AILevel = sc;
                }
            }
        }

        /// <summary>
        /// Lets each computer player lock in once elapsedSinceLastAnswer reaches its AnswerIn. It
        /// scores by time left, as a human does, and then picks a right or wrong answer from its
        /// AILevel.
        /// </summary>
        private void SetAIAnswers(GameTime gameTime)
        {
            elapsedSinceLastAnswer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            foreach (AvatarDude tempPlayer in aiPlayers)
            {
                if (tempPlayer.CurrentAnswer == "" && elapsedSinceLastAnswer >= tempPlayer.AnswerIn)
                {
                    //work out potential score
                    tempPlayer.PotentialScore += (int)((100.0 / TIMERTIME) * timeLeft);
                    ScreenManager.SoundBank.PlayCue("lock");

                    
                    //random get correct or incorrect
                    float correctRandom = (float)random.Next(11) * 10f;
                    
                    

                    //if AI random lower than their chance to get correct set correct else incorrect
                    if (correctRandom <= tempPlayer.AILevel)
                    {
                        // correctRandom is one of 0, 10, ..., 100, so the chance of a right answer
                        // is the number of those values at or below AILevel, out of 11. AILevel 75
                        // allows 0 to 70, which is 8 of 11, about 73%.
                        tempPlayer.CurrentAnswer = correctAnswer;
                    }
                    else
                    {
                        // The wrong answers are collected in A, B, X, Y order, and one of the
                        // three is picked at random.
                        string[] temp = new string[3];
                        int current = 0;

                        if (currentAnswer1 != correctAnswer)
                        {
                            temp[current] = currentAnswer1;
                            current++;
                        }

                        if (currentAnswer2 != correctAnswer)
                        {
                            temp[current] = currentAnswer2;
                            current++;
                        }

                        if (currentAnswer3 != correctAnswer)
                        {
                            temp[current] = currentAnswer3;
                            current++;
                        }

                        if (currentAnswer4 != correctAnswer)
                        {
                            temp[current] = currentAnswer4;
                            current++;
                        }


                        tempPlayer.CurrentAnswer = temp[random.Next(3)];

                        
                    }
                }
            }
        }

        /// <summary>
        /// Draws a message box, then the text one character at a time, swapping marker characters
        /// for controller icons: '#' for A, '*' for B, '$' for X, '~' for Back and '£' for Start.
        /// Other characters are drawn in red and advance by their measured width.
        /// </summary>
        private void DrawText(string text, Vector2 position, ref SpriteBatch spriteBatch, ref SpriteFont font)
        {
            string[] textChars = new string[text.Length];
            int maxIndex = textChars.Length - 1;

            for (int i = 0; i < textChars.Length; i++)
            {
                textChars[i] = text.Substring(i, 1);
            }

            Vector2 messagePositionShift = position;
                
            // Centres the message box on the text width: text 600 wide in an 800-wide box shifts
            // the box 100 to the left.
            messagePositionShift.X += (font.MeasureString(text).X - ScreenManager.MessageBox.Width)/2;

            spriteBatch.Draw(ScreenManager.MessageBox, messagePositionShift - new Vector2(0, ScreenManager.MessageBox.Height * 0.2f), Color.White);

              foreach (string character in textChars)
              {
                switch(character)
                {
                    case "#":

                        // The A icon is drawn half its own height lower than the text position.
                        spriteBatch.Draw(ScreenManager.SmallA, position + new Vector2(0, ScreenManager.SmallA.Height* 0.5f), Color.White);
                        position.X += ScreenManager.SmallA.Width;
                    break;

                    case "*":
                        spriteBatch.Draw(ScreenManager.SmallB, position, Color.White);
                        position.X += ScreenManager.SmallB.Width;
                    break;

                    case "$":
                        spriteBatch.Draw(ScreenManager.SmallX, position, Color.White);
                        position.X += ScreenManager.SmallX.Width;
                    break;

                    case "~":
                        spriteBatch.Draw(ScreenManager.SmallBack, position, Color.White);
                        position.X += ScreenManager.SmallBack.Width;
                        break;

                    case "£":
                        spriteBatch.Draw(ScreenManager.SmallStart, position, Color.White);
                        position.X += ScreenManager.SmallStart.Width;
                        break;
                    
                    default:
                        spriteBatch.DrawString(font, character, position, Color.Red);
                        position.X += font.MeasureString(character).X;
                        break;
                }
                
              }
        }

#endregion

        struct GamerStruct
        {
            public string gamer;
            public int score;
            public int position;
        }

        /// <summary>
        /// Gamertag and score pair used for the sorted final standings.
        /// </summary>
        struct score
        {
            public string GamerTag;
            public int Score;
        }

        /// <summary>
        /// Camera states for the show; only Audience selects the audience scene in Update and Draw.
        /// </summary>
        enum CameraOn
        {
            Players = 0,
            Audience = 1,
            Advert = 2,
            BetweenQuestions = 3,
            Splash = 4,
        }
    }

    
}
