using System;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarQuiz
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {

        public const string FILENAME = "playerstats.dat";
        public const string STORAGECONTAINER = "AvatarQuizCall";
        public const int SCORESTODISPLAY = 200;
        #region Fields



        private Object3D footballModel;
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Kept as a field so each frame reuses it instead of allocating a new list. RemoveScreen
        /// also removes from it, so a screen removed during an update is skipped for the rest of
        /// that frame.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();
        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        // button textures
        Texture2D smallA;
        Texture2D smallB;
        Texture2D smallX;
        Texture2D smallY;
        Texture2D smallRB;
        Texture2D smallLB;
        Texture2D smallBack;
        Texture2D smallStart;
        Texture2D messageBox;
        Texture2D football;


        /// <summary>
        /// Set only after base.Initialize returns. Until then AddScreen and RemoveScreen skip
        /// content loading and unloading, and LoadContent loads the screens that were already
        /// added.
        /// </summary>
        bool isInitialized;
        bool traceEnabled;

        public String HighScoresLocal = "";
        public String HighScoresGlobal = "";

        public PlayerStats PlayerStats = new PlayerStats();

        public HighScoreComponent HighScoreComponent;

        public String[] MaleNames = new string[]
        {
            // male names
             "Frank Lee"
            ,"Telly Vision"
            ,"Carl Board"
            ,"Hank A Chief"
            ,"Cofe Mug"
            ,"Jammie Dodger"
            ,"Phil Terr"
            ,"Barry Cade"
            ,"Al Fresco"
            ,"Bill Board"
            ,"Bill Ding"
            ,"Brock Lee"
            ,"Dan Druff"
            ,"Don Key"
            ,"Earl E Bird"
            ,"Jed Dye"
            ,"Joe Kerr"
            ,"Lou Zar"
            ,"Pepe Roni"
            ,"Phil Rupp"
            ,"Ray Gunn"
            ,"Ray Zenz"
            ,"Rick Shaw"
            ,"Sonny Day"
            ,"Tad Moore"
            ,"Tad Pohl"
            ,"Fizzy Hornet"
        };

        
        public String[] FemaleNames = new string[]                               
        { 
            // female names
             "May Anne Aze"
            ,"May Din China"
            ,"Julie Duty"
            ,"Ali Katt"
            ,"Eileen Dover"
            ,"Cara Van"
            ,"Ella Vader"
            ,"Iona Ford"
            ,"Jo King"
            ,"Joy Rider"
            ,"Kerry Oki"
            ,"May Day"
            ,"Sue Flay"
            ,"Terry Bull"
            ,"Misty Cupp"
            ,"May Read"
            ,"Dusty Carr"
            ,"Mary Gold"
            ,"Annie Key"
            ,"Sybil Rights"
            ,"Anne Teak"
            ,"Annie Howe"
            ,"Barb E Dahl"
            ,"Brooke Trout"
            ,"Crystal Ball"
            ,"Holly Day"
        };


        Settings gameSettings = new Settings();               

        UsedQuestions usedQuestionIDS = new UsedQuestions();

        ButtonConfig buttonConfig = new ButtonConfig();

        FileControl fileControl = new FileControl();

        public Object3D FootballModel
        {
            get { return footballModel; }
        }

        public Cue Winner
        {
            get 
            {
                return winner;
            }
            set
            {
                winner = value;
            }
        }

        public Questions Questions
        {
            get 
            {
                return questions;
            }
            set
            {
                questions = value;
            }
        }

        /// <summary>
        /// This is a Questions collection, separate from UsedQuestionIDS, which has the
        /// UsedQuestions type.
        /// </summary>
        public Questions UsedQuestions
        {
            get
            {
                return usedQuestions;
            }
            set
            {
                usedQuestions = value; 
            }
        }

        public UsedQuestions UsedQuestionIDS
        {
            get
            {
                return usedQuestionIDS;
            }
            set
            {
                usedQuestionIDS = value;
            }
        }

        public Answers Answers
        {
            get 
            {
                return answers;
            }
            set
            {
                answers = value;
            }
        }

        /// <summary>
        /// Reads the device viewport each time it is called, unlike OrigViewport, which is a copy
        /// taken in LoadContent.
        /// </summary>
        public Viewport ViewPort
        {
            get
            {
                return GraphicsDevice.Viewport;
            }
        }

        Viewport origViewport;

        public Viewport OrigViewport
        {
            get
            {
                return origViewport;
            }
            set
            {
                origViewport = value;
            }
        }

        Viewport newViewport;

        public Viewport NewViewport
        {
            get
            {
                return newViewport;
            }
            set
            {
                newViewport = value;
            }
        }

        Rectangle origViewportRect;

        public Rectangle OrigViewportRect
        {
            get
            {
                return origViewportRect;
            }
            set
            {
                origViewportRect = value;
            }
        }


        Rectangle origTileSafeArea;

        public Rectangle OrigTileSafeArea
        {
            get
            {
                return origTileSafeArea;
            }
            set
            {
                origTileSafeArea = value;
            }
        }

        //set to true after loading game settings from the disk

        public bool IsSettingsLoaded = false;

        public bool ScoringExplained;

        public bool ScoringActive;
        
        #endregion

        #region Properties

        public Settings GameSettings
        {
            get
            {
                return gameSettings;
            }
            set
            {
                gameSettings = value;
            }
        }

        public ButtonConfig ButtonConfig
        {
            get
            {
                return buttonConfig;
            }
            set
            {
                buttonConfig = value;
            }
        }

        /// <summary>
        /// LoadContent dereferences this field, so Graphics must be assigned before the component's
        /// content loads.
        /// </summary>
        GraphicsDeviceManager graphics;

        public GraphicsDeviceManager Graphics
        {
            get
            {
                return graphics;
            }
            set
            {
                graphics = value;
            }
        }

        /// <summary>
        /// Always starts at 0,0 and drops the viewport's X and Y. A viewport at (640,0,640,720)
        /// gives (0,0,640,720), whereas OrigViewportRect keeps its offset.
        /// </summary>
        public Rectangle ViewPortRect
        {
            get
            {
                return new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
            }
        }

        public Texture2D SmallA
        {
            get
            {
                return smallA;
            }
        }

        public Texture2D SmallB
        {
            get
            {
                return smallB;
            }
        }
        public Texture2D SmallX
        {
            get
            {
                return smallX;
            }
        }
        public Texture2D SmallY
        {
            get
            {
                return smallY;
            }
        }
        public Texture2D SmallRB
        {
            get
            {
                return smallRB;
            }
        }
        public Texture2D SmallLB
        {
            get
            {
                return smallLB;
            }
        }
        public Texture2D SmallBack
        {
            get
            {
                return smallBack;
            }
        }
        public Texture2D SmallStart
        {
            get
            {
                return smallStart;
            }
        }
        public Texture2D MessageBox
        {
            get
            {
                return messageBox;
            }
        }
        public Texture2D Football
        {
            get
            {
                return football;
            }
        }
        public SpriteBatch SpriteBatch
        {
            get
            {
                return spriteBatch;
            }
        }

        public SpriteFont Font
        {
            get
            {
                return font;
            }
        }

        public Boolean TraceEnabled
        {
            get 
            { 
                return traceEnabled; 
            }
            set 
            { 
                traceEnabled = value; 
            }
        }



        #endregion

        public AudioEngine AudioEngine;
        public WaveBank WaveBank;
        public SoundBank SoundBank;

        /// <summary>
        /// The Theme song played during the game
        /// </summary>
        public Song ThemeMusic;

        public Song OpeningMusic;



        /// <summary>
        /// Sound effect of clapping
        /// </summary>
        SoundEffect applause;
        SoundEffect mildApplause;
        SoundEffect wooHoo;

        //created from sound bank xact elements
        Cue mediumApplause;

        Cue boo;

        Cue kazoo;

        Cue clap;

        Cue goal;

        Cue fireworks;

        Cue winner;

        //just for the music and sfx settings
        AudioCategory defaultCategory;

        //for the ticking clock sound effect
        AudioCategory tickingCategory;

        private Questions questions;

        private Questions usedQuestions;

        private Answers answers;
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            // Audio must exist before base.Initialize, because DrawableGameComponent.Initialize
            // runs LoadContent, and LoadContent pulls cues from SoundBank.
            AudioEngine = new AudioEngine("Content\\Assets\\Audio\\audio.xgs");
            WaveBank = new WaveBank(AudioEngine, "Content\\Assets\\Audio\\wb.xwb");
            SoundBank = new SoundBank(AudioEngine, "Content\\Assets\\Audio\\sb.xsb");
          
            // These names must match categories defined in the XACT project built into audio.xgs.
            defaultCategory = AudioEngine.GetCategory("Default");
            tickingCategory = AudioEngine.GetCategory("Ticking");

            buttonConfig.Initialize();

            base.Initialize();

            isInitialized = true;
        }//Initialize

        #region Load and Unload Content
        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            
            ContentManager content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // load the questions
            
            if (questions == null)
            {
                
                questions = new Questions();
                usedQuestions = new Questions();
                answers = new Answers();
                questions = fileControl.LoadQuestions("Content\\Assets\\Data\\Questions\\questions");
                answers = fileControl.LoadAnswers("Content\\Assets\\Data\\Answers\\answers");
            }
            
            // 20 becomes MediaPlayer.Volume 0.2. Every run of LoadContent resets the volume to
            // this value and restarts the theme.
            SetMusicVolume(20);
            ThemeMusic = content.Load<Song>("Assets\\Audio\\Wavs\\Malt Shop Bop");
            OpeningMusic = content.Load<Song>("Assets\\Audio\\Wavs\\opening");
            MediaPlayer.Play(ThemeMusic);

            applause = content.Load<SoundEffect>("Assets\\Audio\\Wavs\\applause");
            mildApplause = content.Load<SoundEffect>("Assets\\Audio\\Wavs\\mildapplause");
            wooHoo = content.Load<SoundEffect>("Assets\\Audio\\Wavs\\crowdwoohoo");

            boo = SoundBank.GetCue("boo");
            kazoo = SoundBank.GetCue("kazoo");
            clap = SoundBank.GetCue("clap");
            goal = SoundBank.GetCue("goal");
            fireworks = SoundBank.GetCue("fireworks");
            mediumApplause = SoundBank.GetCue("mediumcrowd");
            winner = SoundBank.GetCue("winner");

            font = content.Load<SpriteFont>("Assets\\fonts\\calibri24");
            blankTexture = content.Load<Texture2D>("Assets\\textures\\blank");
            smallA = content.Load<Texture2D>("Assets\\buttons\\A");
            smallB = content.Load<Texture2D>("Assets\\buttons\\B");
            smallX = content.Load<Texture2D>("Assets\\buttons\\X");
            smallY = content.Load<Texture2D>("Assets\\buttons\\Y");
            smallLB = content.Load<Texture2D>("Assets\\buttons\\LB");
            smallRB = content.Load<Texture2D>("Assets\\buttons\\RB");
            smallBack = content.Load<Texture2D>("Assets\\buttons\\back");
            smallStart = content.Load<Texture2D>("Assets\\buttons\\start");
            messageBox = content.Load<Texture2D>("Assets\\messageBox");
            football = content.Load<Texture2D>("Assets\\other\\football");

            footballModel = new Object3D();
            
            footballModel.Model = content.Load<Microsoft.Xna.Framework.Graphics.Model>("Assets\\3DModels\\3Dfootball\\football_3D");
            footballModel.Position = Vector3.Zero;
            footballModel.Scale = .25f;

            // view port
            origViewport = graphics.GraphicsDevice.Viewport;
            origTileSafeArea = graphics.GraphicsDevice.Viewport.TitleSafeArea;

            // make a new rectangle based on the current viewport
            origViewportRect = new Rectangle(
                origViewport.X,
                origViewport.Y,
                origViewport.Width,
                origViewport.Height);

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }//LoadContent

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }//UnloadContent

        #endregion

        #endregion

        #region Update and Draw


        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update(gameTime);

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            // Copies the list so that screens added or removed during an update do not disturb
            // this loop.
            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // Loop as long as there are screens waiting to be updated.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Screens that are transitioning off or hidden neither take input nor cover the
                // screens below them.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input, gameTime);

                        // Only the topmost active screen handles input in a given frame.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }//Update


        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }//void TraceScreens


        /// <summary>
        /// Draw all the screens
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // because we now use 3D models and spritebatch in the same game
            // we have to either use .Begin on each spritebatch or call .Draw
            // on each screen.
            foreach (GameScreen screen in screens)
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
        }


        #endregion

        #region Public Methods for overall background music

        /// <summary>
        /// Sets the volume of the background music
        /// </summary>
        /// <param name="musicVolume">The volume to change theme music to</param>
        public void SetMusicVolume(float musicVolume)
        {
            // Takes a value on a 0–100 scale; 20 becomes 0.2.
            MediaPlayer.Volume = musicVolume / 100.0f;
        }


        /// <summary>
        /// Sets the sound effects volume from within the app.
        /// This also sets the "ticking" sound as it is also Sound Effect.
        /// A new category would have to be created within the XACT if
        /// this behaviour is not required
        /// </summary>
        /// <param name="sfxVolume">Volume to set to</param>
        public void SetSFXVolume(float sfxVolume)
        {
            // Also overwrites the ticking volume. Calling ChangeTickingVolume afterwards is the
            // only way to give ticking its own level.
            defaultCategory.SetVolume(sfxVolume / 100.0f);
            tickingCategory.SetVolume(sfxVolume / 100.0f);
        }

        public void ChangeTickingVolume(float tickingVolume)
        {
            tickingCategory.SetVolume(tickingVolume/100.0f);
        }

        /// <summary>
        /// Start the sound effect of clapping
        /// </summary>
        public void StartApplause()
        {
            applause.Play();
        }

        /// <summary>
        /// Start the mild sound effect of clapping
        /// </summary>
        public void StartMildApplause()
        {
            mildApplause.Play();
        }

        /// <summary>
        /// Start the (looping) medium applause cue
        /// </summary>
        public void StartMediumApplause()
        {
            // A paused cue resumes from where it stopped, keeping the same Cue instance.
            if (!mediumApplause.IsPaused)
            {
                mediumApplause.Play();
            }
            else
            {
                mediumApplause.Resume();
            }
        }

        /// <summary>
        /// Stops (pauses) the crowd applause
        /// </summary>
        public void StopMediumApplause()
        {
            mediumApplause.Pause();
        }

        /// <summary>
        /// Starts the looping fireworks sound
        /// </summary>
        public void StartFireworks()
        {
            if (!fireworks.IsPaused)
            {
                fireworks.Play();
            }
            else
            {
                fireworks.Resume();
            }
        }

        /// <summary>
        /// Stops (pauses) the fireworks sound
        /// </summary>
        public void StopFireworks()
        {
            fireworks.Pause();
        }


        /// <summary>
        /// Plays a winner fanfare
        /// </summary>
        public void PlayWinner()
        {
            // A prepared cue is played as it is. A stopped one is replaced by a fresh cue from the
            // sound bank. While a previous play is still running, neither prepared nor stopped,
            // the call does nothing.
            if (winner.IsPrepared)
            {
                winner.Play();
            }
            else
            {
                if (winner.IsStopped)
                {
                    winner = SoundBank.GetCue("winner");
                    winner.Play();
                }
            }
        }

        public void PlayWooHoo()
        {
            wooHoo.Play();
        }
        /// <summary>
        /// Plays the boo sound
        /// </summary>
        public void PlayBoo()
        {
           // Same replace-when-stopped pattern as PlayWinner. A boo requested while one is playing
           // is dropped.
           if (boo.IsPrepared)
            {
                boo.Play();
            }
            else
            {
                if (boo.IsStopped)
                {
                    boo = SoundBank.GetCue("boo");
                    boo.Play();
                }
            }
        }

        /// <summary>
        /// Plays the kazoo wahh wahh sound
        /// </summary>
        public void PlayKazoo()
        {
            if (kazoo.IsPrepared)
            {
                kazoo.Play();
            }
            else
            {
                if (kazoo.IsStopped)
                {
                    kazoo = SoundBank.GetCue("kazoo");
                    kazoo.Play();
                }
            }
        }

        /// <summary>
        /// Plays the clap sound
        /// </summary>
        public void PlayClap()
        {
            if (clap.IsPrepared)
            {
                clap.Play();
            }
            else
            {
                if (clap.IsStopped)
                {
                    clap = SoundBank.GetCue("clap");
                    clap.Play();
                }
            }
        }

        /// <summary>
        /// Plays the goal sound
        /// </summary>
        public void PlayGoal()
        {
            if (goal.IsPrepared)
            {
                goal.Play();
            }
            else
            {
                if (goal.IsStopped)
                {
                    goal = SoundBank.GetCue("goal");
                    goal.Play();
                }
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Resetting this lets a screen instance that exited earlier be added again.
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // Before initialization, content is loaded later by LoadContent instead.
                screen.LoadContent();
            }

            // Appended to the end, which makes it the topmost screen for input and the last one
            // drawn.
            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also removed from the pending update list, so a screen removed during Update is not
            // updated later in that frame.
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            // Returns a copy, so changing the array does not change the stack.
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {

            Viewport viewport = GraphicsDevice.Viewport;
            // SaveState restores the device render states after End. Without it, 3D models drawn
            // in the same frame would inherit the sprite settings.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            spriteBatch.Draw(blankTexture,
                            new Rectangle(0, 0, viewport.Width, viewport.Height),
                           new Color(0, 0, 0, (byte)alpha));
            spriteBatch.End();
        }


        #endregion


        #region public methods

        /// <summary>
        /// Linear search by exact, case-sensitive gamer tag. If tags repeat, the first match wins;
        /// null means no record exists.
        /// </summary>
        public Record GetPlayerStats(String gamerTag)
        {
            foreach (Record r in this.PlayerStats.Records)
            {
                if (r.GamerTag == gamerTag) return r;
            }

            return null;
        }
        #endregion
    }
}
