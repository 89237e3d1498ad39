#region Using Statements
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using EasyStorage;
#endregion

namespace HeyAliens
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class B360 : Microsoft.Xna.Framework.Game
    {
        //DalriNo File
        public DalriNo.OnlineDataSyncManager mSyncManager;

        //Static variables
        public static B360 Game { get; private set; }
        public static SoundPack Sounds { get; protected set; }
        public static GraphicsPack Graphics { get; protected set; }
        public static Random Random { get; protected set; }
        public int SoundVolume { get; protected set; }
        public int MusicVolume { get; protected set; }
        /// <summary>
        /// Setting this also resumes or pauses MediaPlayer playback, so the constructor's
        /// assignment already calls MediaPlayer.Resume.
        /// </summary>
        public bool MusicEnabled { get { return mMusic; } set { mMusic = value; if (mMusic) MediaPlayer.Resume(); else MediaPlayer.Pause(); } }

        //Score Variables
        public static IComparer scoreSorter = new ScoreSorter();
        /// <summary>
        /// Always 20 entries: the constructor fills every slot, and SaveScores and LoadScores read
        /// and write exactly 20, so slots are never null.
        /// </summary>
        public Score[] Scores = new Score[20];
        public static ScoreSync scoreSync = new ScoreSync();
        public static string fileName_scores = "HeyAliens_Scores";
        public static string containerName = "HeyAliens_Save";

        //Save Device
        public static IAsyncSaveDevice SaveDevice;

        //Save the scores file
        public void SaveScores()
        {
            // If the device is not ready, the save is skipped silently and nothing is written.
            if (SaveDevice.IsReady)
            {
                SaveDevice.SaveAsync(containerName, fileName_scores, stream =>
                {
                    // File layout is 20 records in slot order, each a length-prefixed string name
                    // followed by a 4-byte Int32 score. LoadScores reads them in this same order.
                    using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            writer.Write(Scores[i].Name);
                            writer.Write(Scores[i].GameScore);
                        }
                    }
                });
            }
        }

        //Load the scores file
        public void LoadScores()
        {
            // Any failure here leaves the current table as it was, either the defaults or earlier
            // loaded scores.
            try
            {
                // With no file yet, the default table from the constructor stays in use.
                if (SaveDevice.FileExists(containerName, fileName_scores))
                {
                    SaveDevice.Load(containerName, fileName_scores, stream =>
                    {
                        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                        {
                            for (int i = 0; i < 20; i++)
                            {
                                {
                                    // A failed read leaves that slot unchanged and the loop moves
                                    // on to the next slot.
                                    try
                                    {
                                        if (SaveDevice.IsReady)
                                        {
                                            Scores[i] = new Score(reader.ReadString(), reader.ReadInt32());
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    });
                    // Loaded entries keep their file order until this sort applies scoreSorter.
                    SortScores();
                }
            }
            catch
            {
            }
        }

        //Sort the scores in order
        public void SortScores()
        {
            // Array.Sort is not stable, so entries that scoreSorter ranks equal may swap places.
            Array.Sort(Scores, scoreSorter);
        }

        //XNA Variables
        protected GraphicsDeviceManager mGFXDeviceManager;
        protected PlayerIndex mPlayer;
        protected List<Screen> mScreens = new List<Screen>();
        protected Screen mActiveScreen;
        protected bool mMusic = true;

        //360 variables
        public Rectangle TSA { get { return GraphicsDevice.Viewport.TitleSafeArea; } }
        public Vector2 Resolution { get { Viewport v = GraphicsDevice.Viewport; return new Vector2(v.Width, v.Height); } }
        public Vector2 Center { get { Viewport v = GraphicsDevice.Viewport; return new Vector2(v.Width / 2, v.Height / 2); } }
        public bool VSync { get { return mGFXDeviceManager.SynchronizeWithVerticalRetrace; } protected set { mGFXDeviceManager.SynchronizeWithVerticalRetrace = value; } }

        //Drawing Members
        public Color ClearColor { get; set; }
        public bool IsDrawing { get; protected set; }
        public SpriteBatch Batch { get; private set; }
        /// <summary>
        /// ActivePad must be replaced before UpdateGamerPic, because that method reads
        /// ActivePad.Gamer.
        /// </summary>
        public PlayerIndex ActivePlayer { get { return mPlayer; } set { mPlayer = value; ActivePad = new X360Pad(mPlayer); UpdateGamerPic(); } }
        public X360Pad ActivePad { get; protected set; }
        public SpriteFont DefaultFont { get; protected set; }
        /// <summary>
        /// Returns "Guest" when no profile is signed in on the active pad's index.
        /// </summary>
        public string GamerName { get { if (Gamer.SignedInGamers[ActivePlayer] == null) return "Guest"; else return ActivePad.Gamer.Gamertag; } }
        public Texture2D GamerPicture { get; protected set; }
        protected Texture2D mDefaultGP;

        //Access
        public bool FullScreen { get { return mGFXDeviceManager.IsFullScreen; } set { if (mGFXDeviceManager.IsFullScreen != value) { mGFXDeviceManager.ToggleFullScreen(); } } }

        /// <summary>
        /// Handle the creation and disposal of the engine easily and safely.
        /// Prevent the engine from being created twice, or from being left without a reference.
        /// </summary>
        /// <typeparam name="T">An engine to instantiate.</typeparam>
        public static void Run<T>() where T : B360, new()
        {
            // When a debugger is attached, exceptions are left uncaught so the debugger breaks
            // where they are thrown.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                using (T Engine = new T()) { Engine.Run(); }
                return;
            }

				// If the GPOD dump itself throws, the CrashScreen is the last fallback.
				try
				{
					try
					{
						using (T Engine = new T())
						{
							Engine.Run();
						}
					}
					catch (Exception ex)
					{
						using (GPOD dump = new GPOD(ex))
							dump.Run();
					}
				}
				catch (Exception ex)
				{
					using (CrashScreen screen = new CrashScreen(ex))
						screen.Run();
				}
        }

        public B360()
            : this(1280, 720, true)
        {
        }

        public B360(int pWidth, int pHeight)
            : this(pWidth, pHeight, true)
        {
        }

        public B360(bool vSync)
            : this(1280, 720, vSync)
        {
        }

        public B360(int pWidth, int pHeight, bool vSync)
        {
            // Game is set only here and is never cleared, so any second construction in the same
            // process throws, even after the first engine is disposed.
            if (Game != null)
                throw new Exception("Duplicate Engine Creation");

            Game = this;
            MusicEnabled = true;

            //Graphics Management
            mGFXDeviceManager = new GraphicsDeviceManager(this);
            // This is subscribed before the device is created, so PreserveContents applies to the
            // first device too.
            mGFXDeviceManager.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(mGFXDeviceManager_PreparingDeviceSettings);
            mGFXDeviceManager.PreferredBackBufferWidth = pWidth;
            mGFXDeviceManager.PreferredBackBufferHeight = pHeight;
            // The VSync setter writes through to mGFXDeviceManager, so it must come after that
            // object is created.
            VSync = vSync;

            //Content Directory
            Content.RootDirectory = "Content";

            //Misc Static Variables
            Random = new Random();
            ClearColor = Color.Black;

            //Individual Identities
            IsFixedTimeStep = false;
            IsDrawing = false;

            // Create the Gamer Services component.
            this.Components.Add(new GamerServicesComponent(this));

            //Default Scores
            Scores[0] = new Score("Player 1", 1000000);
            Scores[1] = new Score("Player 2", 900000);
            Scores[2] = new Score("Player 3", 800000);
            Scores[3] = new Score("Player 4", 700000);
            Scores[4] = new Score("Player 5", 600000);
            Scores[5] = new Score("Player 6", 400000);
            Scores[6] = new Score("Player 7", 200000);
            Scores[7] = new Score("Player 8", 100000);
            Scores[8] = new Score("Player 9", 50000);
            Scores[9] = new Score("Player 10", 10000);
            Scores[10] = new Score("Player 11", 9000);
            Scores[11] = new Score("Player 12", 8000);
            Scores[12] = new Score("Player 13", 7000);
            Scores[13] = new Score("Player 14", 6000);
            Scores[14] = new Score("Player 15", 5000);
            Scores[15] = new Score("Player 16", 4000);
            Scores[16] = new Score("Player 17", 3000);
            Scores[17] = new Score("Player 18", 2000);
            Scores[18] = new Score("Player 19", 1000);
            Scores[19] = new Score("Player 20", 500);
        }

        //Hack beyond our existence
        private void mGFXDeviceManager_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e) { e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents; }

        /// <summary>
        /// Returns the first screen whose name matches exactly, or null if none does.
        /// </summary>
        public Screen GetScreenByName(string pName)
        {
            foreach (Screen S in mScreens)
            {
                if (S.Name == pName)
                {
                    return S;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when no screen matches. Passing -1 to SetActiveScreen makes the list indexer
        /// throw.
        /// </summary>
        public int GetScreenIDByName(string pName)
        {
            for (int i = 0; i < mScreens.Count; i++)
            {
                if (mScreens[i].Name == pName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Add a screen to the engine
        /// </summary>
        /// <param name="pScreen">The screen.</param>
        /// <returns>The index of the added screen</returns>
        public int AddScreen(Screen pScreen)
        {
            // Adding the same instance again returns its existing index and does not add a
            // duplicate.
            if (mScreens.Contains(pScreen))
            {
                return mScreens.IndexOf(pScreen);
            }
            else
            {
                mScreens.Add(pScreen);
            }
            return mScreens.IndexOf(pScreen);
        }

        public void RemoveScreen(Screen pScreen)
        {
            mScreens.Remove(pScreen);
        }

        /// <summary>
        /// Removing by index shifts later screens down, so indices returned earlier by AddScreen go
        /// stale.
        /// </summary>
        public void RemoveScreen(int pScreen)
        {
            mScreens.RemoveAt(pScreen);
        }

        public Screen GetScreen(int pScreen)
        {
            return mScreens[pScreen];
        }

        public virtual void SetActiveScreen(int sMode)
        {
            // The old screen is stopped before the new one starts. Re-selecting the current index
            // gives that screen a Stop followed by a Start.
            if (mActiveScreen != null) { mActiveScreen.Stop(); }

            mActiveScreen = mScreens[sMode];
            mActiveScreen.Start();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize triggers LoadContent, so the screens that LoadContent adds take the
            // lowest indices, ahead of Splash, Start and SIChange added below. Screens are
            // therefore looked up by name, not by fixed index.
            base.Initialize();

            mSyncManager = new DalriNo.OnlineDataSyncManager(0, this);
            this.Components.Add(mSyncManager);

            SetActiveScreen(AddScreen(new ScrSplash()));
            AddScreen(new ScrStart());
            AddScreen(new ScrSIChange());
        }

        protected GraphicsPack[] mGPacks;
        protected SoundPack[] mSPacks;
        protected int mSPack;
        protected int mGPack;

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            Batch = new SpriteBatch(GraphicsDevice);

            DefaultFont = Content.Load<SpriteFont>(UIHelper.FontOptions.Standard);
            mDefaultGP = Content.Load<Texture2D>(UIHelper.TextureOptions.DefaultGamerPic);

            SoundVolume = 10;
            // Volumes use a 0–10 scale mapped to 0.0–1.0. For example, 10 gives 1.0 and 5 gives
            // 0.5.
            SoundEffect.MasterVolume = SoundVolume / 10f;

            MusicVolume = 5;
            MediaPlayer.Volume = MusicVolume / 10f;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            Batch.Dispose();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (mActiveScreen != null)
            {
                // Until a player presses Start, ActivePlayer stays at its default PlayerIndex.One,
                // which is why the Splash, Start and sign-in-change screens are exempt from this
                // sign-out check.
                if (mActiveScreen.Name != UIHelper.ScreenNames.Start && mActiveScreen.Name != UIHelper.ScreenNames.Splash && mActiveScreen.Name != UIHelper.ScreenNames.ChangedSignIn && Gamer.SignedInGamers[ActivePlayer] == null)
                {
                    mSyncManager.stop(null, false);
                    SetActiveScreen(GetScreenIDByName(UIHelper.ScreenNames.ChangedSignIn));
                }
                // If the check above switched screens, the newly activated screen gets its first
                // Update in this same frame.
                mActiveScreen.Update(gameTime);
            }

            // ActivePad stays null until ActivePlayer is first assigned.
            if (ActivePad != null)
                ActivePad.Update(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Rebinds the back buffer in case a screen left its own render target set.
            GraphicsDevice.SetRenderTarget(null);

            Clear();

            // Screens and components draw into this one open Batch and do not call Begin or End
            // themselves.
            Batch.Begin();

            if (mActiveScreen != null)
            {
                mActiveScreen.Draw(gameTime);
            }

            base.Draw(gameTime);
            Batch.End();
        }

        /// <summary>
        /// Increases the sound volume by 1.
        /// </summary>
        public void IncreaseSoundVolume()
        {
            // Wraps instead of clamping: 9 becomes 10, and 10 becomes 0 (silent).
            SoundVolume++;
            if (SoundVolume > 10)
            {
                SoundVolume = 0;
            }
            SoundEffect.MasterVolume = SoundVolume / 10f;
        }

        /// <summary>
        /// Increases the music volume by 1.
        /// </summary>
        public void IncreaseMusicVolume()
        {
            MusicVolume++;
            if (MusicVolume > 10)
            {
                MusicVolume = 0;
            }
            MediaPlayer.Volume = MusicVolume / 10f;
        }

        /// <summary>
        /// Changes the sound pack if on the XBLA.
        /// </summary>
        public void ChangeSoundPack()
        {
            // Trial mode keeps the pack chosen in LoadContent.
            if (Guide.IsTrialMode)
                return;
            mSPack++;
            // The index cycles through the array. With only one sound pack, it always ends up back
            // at 0.
            if (mSPack >= mSPacks.Length)
            {
                mSPack = 0;
            }
            Sounds = mSPacks[mSPack];
        }

        /// <summary>
        /// Changes the graphics pack if on the XBLA.
        /// </summary>
        public void ChangeGraphicsPack()
        {
            if (Guide.IsTrialMode)
                return;
            mGPack++;
            if (mGPack >= mGPacks.Length)
            {
                mGPack = 0;
            }
            Graphics = mGPacks[mGPack];
        }

        /// <summary>
        /// Clears the screen using set color.
        /// </summary>
        protected void Clear()
        {
            Clear(ClearColor);
        }

        /// <summary>
        /// Clears the screen with a specified color.
        /// </summary>
        /// <param name="clearColor">The color to clear the screen.</param>
        protected void Clear(Color clearColor)
        {
            GraphicsDevice.Clear(clearColor);
        }

        /// <summary>
        /// Updates the Gamer Picture.
        /// </summary>
        protected void UpdateGamerPic()
        {
            // A new texture is created from the profile picture on every call.
            if (Gamer.SignedInGamers[ActivePlayer] != null)
                GamerPicture = Texture2D.FromStream(mGFXDeviceManager.GraphicsDevice, ActivePad.Gamer.GetProfile().GetGamerPicture());
            else
                GamerPicture = mDefaultGP;
        }
    }
}
