/*
 * Builds the options menu that lets the player adjust music and sound-effect volume, swap the
 * face-button order and switch the AI on or off. The chosen values live in this screen's own
 * fields. The constructor fills them from the saved settings when those were loaded, and
 * SetMenuEntryText turns them into the menu labels after every change. Volume changes are applied
 * to the ScreenManager at once. All values are copied into the shared game settings and saved only
 * when the screen exits, either through Back or through a menu cancel.
 */
using Microsoft.Xna.Framework;
using System;

namespace AvatarQuiz
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various ways.
    /// </summary>
    internal class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// These entries are created with empty text; SetMenuEntryText supplies their labels from
        /// the current values.
        /// </summary>
        MenuEntry musicVolumeEntry;
        MenuEntry sfxVolumeEntry;
        MenuEntry buttonConfigEntry;
        MenuEntry aiConfigEntry;

        /// <summary>
        /// True when the screen is opened from the pause menu, in which case the AI entry is left
        /// out of the menu.
        /// </summary>
        bool returnToPause;

        /// <summary>
        /// These defaults stay in effect when no settings were loaded. Both volumes use a 0 to 100
        /// scale.
        /// </summary>
        float musicVolume = 20.0f;
        float sfxVolume = 50.0f;
        string buttonConfig = "X,Y,A,B";
        /// <summary>
        /// Four x,y pairs separated by '~', handed unchanged to SetButtonPositions on exit. Nothing
        /// in this screen edits it, and loading settings does not replace it.
        /// </summary>
        string buttonPositions = "535,460~685,460~535,605~685,605";
        bool aiActive = true;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen(Settings settings, bool returnToPause)
            : base(Resources.Options)
        {
            this.returnToPause = returnToPause;

            // Create our menu entries.
            musicVolumeEntry = new MenuEntry(string.Empty);
            sfxVolumeEntry = new MenuEntry(string.Empty);
            buttonConfigEntry = new MenuEntry(string.Empty);
            aiConfigEntry = new MenuEntry(string.Empty);

            MenuEntry back = new MenuEntry(Resources.Back);

            // Hook up menu event handlers.
            musicVolumeEntry.Increased += MusicVolumeEntryIncreased;
            sfxVolumeEntry.Increased += SFXVolumeEntryIncreased;
            musicVolumeEntry.Decreased += MusicVolumeEntryDecreased;
            sfxVolumeEntry.Decreased += SFXVolumeEntryDecreased;

            musicVolumeEntry.Selected += musicVolumeEntrySelected;
            sfxVolumeEntry.Selected += sfxVolumeEntrySelected;

            buttonConfigEntry.Selected += ButtonConfigEntrySelected;
            aiConfigEntry.Selected += AIConfigEntrySelected;

            back.Selected += DoExit;

            // Add entries to the menu.
            MenuEntries.Add(musicVolumeEntry);
            MenuEntries.Add(sfxVolumeEntry);
            MenuEntries.Add(buttonConfigEntry);

            if (!returnToPause)
            {
                // Let's hide this because this is the pause menu
                // and the highscores would be exploitable
                MenuEntries.Add(aiConfigEntry);
            }

            // Back is added last, so it is always the final entry whether or not the AI entry is
            // shown.
            MenuEntries.Add(back);

            // Saved values replace the defaults only when the settings object reports it was
            // loaded.
            if (settings.Loaded)
            {
                musicVolume = settings.MusicVolume;
                sfxVolume = settings.SFXVolume;
                buttonConfig = settings.ButtonConfig;
                aiActive = settings.AIActive;
                buttonConfig = settings.ButtonConfig;
            }
            // This has to run after loading so the labels show the loaded values rather than the
            // defaults.
            SetMenuEntryText();
        }

        void sfxVolumeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
        }

        void musicVolumeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
        }


        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
            // Clamping here also covers loaded values, so a stored 130 is shown and kept as 100.
            musicVolume = MathHelper.Clamp(musicVolume, 0, 100);
            sfxVolume = MathHelper.Clamp(sfxVolume, 0, 100);

            // Convert.ToInt32 rounds to the nearest whole number for display, so 37.4 shows as 37.
            musicVolumeEntry.Text = string.Format(Resources.MusicVolume, 
                Convert.ToInt32(musicVolume).ToString());
            sfxVolumeEntry.Text = string.Format(Resources.SFXVolume, 
                Convert.ToInt32(sfxVolume).ToString());
            buttonConfigEntry.Text = string.Format(Resources.ButtonConfig, buttonConfig);
            if (aiActive)
            {
                aiConfigEntry.Text = Resources.AIActive;
            }
            else
            {
                aiConfigEntry.Text = Resources.AIInactive;
            }
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, leaving the screen when the menu is cancelled.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex player;
            // A cancel from the controlling player saves and leaves the screen in the same way as
            // choosing Back.
            if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                DoExit();
            }
            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// When the user cancels the options screen, save then return all changes to our
        /// settings screen.
        /// </summary>
        void DoExit(object sender, PlayerIndexEventArgs e)
        {
            DoExit();
        }

        /// <summary>
        /// Let's do the actual exit from the screen and save
        /// all our settings
        /// </summary>
        private void DoExit()
        {
            // Local values reach the shared settings only here. The volumes were already pushed to
            // the ScreenManager by the change handlers.
            ScreenManager.GameSettings.SFXVolume = sfxVolume;
            ScreenManager.GameSettings.MusicVolume = musicVolume;
            ScreenManager.GameSettings.ButtonConfig = buttonConfig;
            // The new button order and positions are applied to the live button configuration as
            // well as stored in the settings.
            ScreenManager.ButtonConfig.SetButtonOrder(buttonConfig);
            ScreenManager.ButtonConfig.SetButtonPositions(buttonPositions);
            ScreenManager.GameSettings.AIActive = aiActive;
            // A width or height of zero is treated as unset and filled from the viewport before
            // saving.
            if (ScreenManager.GameSettings.Width == 0.0f)
            {
                ScreenManager.GameSettings.Width = ScreenManager.ViewPort.Width;
            }
            if (ScreenManager.GameSettings.Height == 0.0f)
            {
                ScreenManager.GameSettings.Height = ScreenManager.ViewPort.Height;
            }

            // Marking the settings as loaded lets the next OptionsMenuScreen start from these
            // values instead of the defaults.
            ScreenManager.GameSettings.Loaded = true;
            ScreenManager.GameSettings.Save(
                ScreenManager.HighScoreComponent.Storage,
                ScreenManager.HighScoreComponent.TitleName);

            // The screen closes only after saving has been requested.
            ExitScreen();
        }

        void MusicVolumeEntryIncreased(object sender, PlayerIndexEventArgs e)
        {
            // Each press moves the volume by 5 and clamps the result, so 95 becomes 100 and a
            // further press leaves it at 100.
            musicVolume += 5.0f;
            musicVolume = MathHelper.Clamp(musicVolume, 0, 100);

            // Applying the volume right away lets the player hear the change while still in the
            // menu.
            ScreenManager.SetMusicVolume(musicVolume);

            SetMenuEntryText();
        }

        void MusicVolumeEntryDecreased(object sender, PlayerIndexEventArgs e)
        {
            // Each press lowers the volume by 5; at 0 it stays at 0.
            musicVolume -= 5.0f;
            musicVolume = MathHelper.Clamp(musicVolume, 0, 100);

            ScreenManager.SetMusicVolume(musicVolume);

            SetMenuEntryText();
        }

        void SFXVolumeEntryIncreased(object sender, PlayerIndexEventArgs e)
        {
            // The sound-effect volume follows the same rule: a step of 5, clamped to 0 to 100, and
            // applied at once.
            sfxVolume += 5.0f;
            sfxVolume = MathHelper.Clamp(sfxVolume, 0, 100);

            ScreenManager.SetSFXVolume(sfxVolume);

            SetMenuEntryText();
        }

        void SFXVolumeEntryDecreased(object sender, PlayerIndexEventArgs e)
        {
            sfxVolume -= 5.0f;
            sfxVolume = MathHelper.Clamp(sfxVolume, 0, 100);

            ScreenManager.SetSFXVolume(sfxVolume);

            SetMenuEntryText();
        }

        void ButtonConfigEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Switches between the two orders. Any other stored string, such as an unexpected
            // loaded value, becomes "A,B,X,Y".
            if (buttonConfig == "A,B,X,Y")
            {
                buttonConfig = "X,Y,A,B";
            }
            else
            {
                buttonConfig = "A,B,X,Y";
            }

            SetMenuEntryText();
        }

        void AIConfigEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Each selection flips the AI flag. The label is refreshed right after.
            if (aiActive)
            {
                aiActive = false;
            }
            else
            {
                aiActive = true;
            }

            SetMenuEntryText();
        }

        #endregion
    }

}
