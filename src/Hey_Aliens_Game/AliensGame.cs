/*
 * The concrete game built on the B360 engine. It supplies the sound and graphics packs that the
 * engine's pack-cycling methods rotate through, and registers the menu, options, credits, gameplay
 * and highscore screens. It also plays a fixed five-song playlist. PlayMusic starts the current
 * track, and the MediaStateChanged handler moves to the next track each time playback stops, so
 * the music keeps advancing with no further calls.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace HeyAliens
{
    public class AliensGame : B360
    {
        public AliensGame()
            : base()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        public Song[] Music;
        protected int currentSong;

        public void PlayMusic()
        {
            MediaPlayer.Play(Music[currentSong]);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // There is only one sound pack, so ChangeSoundPack moves mSPack from 0 to 1, finds 1
            // >= Length, and returns to 0 every time.
            mSPacks = new SoundPack[1];
            mSPacks[0] = new SoundPack("Vocal");
            B360.Sounds = mSPacks[0];

            // There are four graphics packs, which ChangeGraphicsPack cycles 0→1→2→3→0 outside
            // trial mode.
            mGPacks = new GraphicsPack[4];
            mGPacks[0] = new GraphicsPack("HV");
            mGPacks[1] = new GraphicsPack("Retro");
            mGPacks[2] = new GraphicsPack("Fuzed");
            mGPacks[3] = new GraphicsPack("JustBlocks");
            B360.Graphics = mGPacks[0];

            // These constructors load their own assets through B360.Game.Content. Screens are
            // found by name later, so their position in the list does not matter.
            AddScreen(new ScrMainMenu());
            AddScreen(new ScrOptions());
            AddScreen(new ScrCredits());
            AddScreen(new ScrGame());
            AddScreen(new ScrHighscores());


            Music = new Song[5];
            Music[0] = Content.Load<Song>("Music\\Ropocalypse 2");
            Music[1] = Content.Load<Song>("Music\\Cephalopod");
            Music[2] = Content.Load<Song>("Music\\Cut and Run");
            Music[3] = Content.Load<Song>("Music\\Harmful or Fatal");
            Music[4] = Content.Load<Song>("Music\\Rocket");

            // With repeat off, each song ends in the Stopped state, and that state is what makes
            // the handler below advance the playlist.
            MediaPlayer.IsRepeating = false;
            MediaPlayer.MediaStateChanged += new EventHandler<EventArgs>(MediaPlayer_MediaStateChanged);
        }

        /// <summary>
        /// currentSong wraps after 4, the last of the five songs: 4 becomes 5, which resets to 0,
        /// so Music[0] plays next.
        /// </summary>
        void MediaPlayer_MediaStateChanged(object sender, EventArgs e)
        {
            if (MediaPlayer.State == MediaState.Stopped)//is now stopped
            {
                currentSong++;
                if (currentSong > 4)
                {
                    currentSong = 0;
                }
                MediaPlayer.Play(Music[currentSong]);
            }
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
