/*
 * The highscores screen. On entry it sorts the engine's shared 20-entry score table. Each frame it
 * draws entries 0–9 as name and score rows over a background. It returns to the main menu when
 * Back or B is pressed on the active pad. All score data is read from B360.Game; the screen owns
 * only the assets it loaded.
 */
#region Using Statements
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
    /// <summary>
    /// Represents the highscores screen.
    /// </summary>
    public class ScrHighscores : Screen
    {
        //Assets
        protected Texture2D mScoresBG;
        protected SpriteFont mTitleFont;
        protected SpriteFont mGameFont;

        /// <summary>
        /// Constructs a new highscores screen.
        /// Loads assets required for the highscores.
        /// </summary>
        public ScrHighscores() : base(UIHelper.ScreenNames.Highscores)
        {
            // Assets load in the constructor, so B360.Game and its Content must already exist when
            // this screen is created.
            mScoresBG = B360.Game.Content.Load<Texture2D>("OptionsSplash");
            mTitleFont = B360.Game.Content.Load<SpriteFont>("Fonts\\TitleFont");
            mGameFont = B360.Game.Content.Load<SpriteFont>("Fonts\\GameFont");
        }

        /// <summary>
        /// Initalizes this screen.
        /// </summary>
        public override void Start()
        {
            // Sorting on every entry puts newly added scores in place before rows are drawn; the
            // order comes from B360.scoreSorter.
            B360.Game.SortScores();
            base.Start();
        }

        /// <summary>
        /// Updates this screen.
        /// </summary>
        /// <param name="gameTime">The current timing.</param>
        public override void Update(GameTime gameTime)
        {
            // Reads the pad chosen on the start screen. Either button plays the cancel sound and
            // switches to the main menu, found by name.
            if (B360.Game.ActivePad.Pressed(Buttons.Back) || B360.Game.ActivePad.Pressed(Buttons.B))
            {
                B360.Sounds.MenuCancel.Play();
                B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.MainMenu));
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Stops this screen.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
        }

        /// <summary>
        /// Draws this screen.
        /// </summary>
        /// <param name="gameTime">The current timing.</param>
        public override void Draw(GameTime gameTime)
        {
            if (mScoresBG != null)
            {
                B360.Game.Batch.Draw(mScoresBG, Vector2.Zero, Color.White);
            }            
            // The title is centred horizontally: its left edge is Center.X minus half the measured
            // width. Subtracting -40 in Y moves it 40 pixels below the title-safe top.
            B360.Game.Batch.DrawBorderedText(mTitleFont, "Highscores", new Vector2(B360.Game.Center.X, B360.Game.TSA.Top) - new Vector2(mTitleFont.MeasureString("Highscores").X / 2, -40), Color.Black, Color.Lime, 2);
            // Rows are 42 pixels apart, starting 120 pixels below the safe-area top, so row 9 sits
            // at Top + 498. Names end 20 pixels left of the safe-area centre and scores begin 20
            // pixels right of it, leaving a 40-pixel gap.
            for (int i = 0; i < 10; i++)
            {
                B360.Game.Batch.DrawBorderedText(mGameFont, B360.Game.Scores[i].Name, new Vector2(B360.Game.TSA.Center.X - mGameFont.MeasureString(B360.Game.Scores[i].Name).X - 20, B360.Game.TSA.Top + 120 + (i * 42)), Color.White, Color.Navy, 2);
                B360.Game.Batch.DrawBorderedText(mGameFont, B360.Game.Scores[i].GameScore.ToString(), new Vector2(B360.Game.TSA.Center.X + 20, B360.Game.TSA.Top + 120 + (i * 42)), Color.White, Color.Navy, 2);
            }

            base.Draw(gameTime);
        }
    }
}
