/*
 * Shows the title menu with five entries, moves a highlighted selection with the D-pad or left
 * stick, and switches screens when A is pressed. Start resets the selection to the top. Each
 * frame, Update reads the active pad, moves and clamps mMenuOption, then dispatches through
 * MenuClicked. Draw highlights the entry at that same index. B or Back returns to the Start
 * screen, and Y opens the marketplace only when the pad reports it can buy the game.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace HeyAliens
{
	public class ScrMainMenu : Screen
	{
		#region Fields

		protected Texture2D mMenuSplash;
		protected SpriteFont mMenuFont;
		protected SpriteFont mMenuTitleFont;
		protected SpriteFont mGameFont;

		/// <summary>
		/// Order matters: MenuClicked switches on the index into this list, so 0 is Play and 4 is
		/// Exit.
		/// </summary>
		protected List<string> mMenuOptions = new List<string>();

		protected int mMenuOption;

		/// <summary>
		/// Total game milliseconds of the last selection move, used to space moves at least 250 ms
		/// apart.
		/// </summary>
		protected double mMoveTime;

		#endregion

		public ScrMainMenu()
			: base(UIHelper.ScreenNames.MainMenu)
		{
			// Add all of the Menu Items
			mMenuOptions.Add("Play");
			mMenuOptions.Add("Options");
			mMenuOptions.Add("Highscores");
			mMenuOptions.Add("Credits");
			mMenuOptions.Add("Exit");

			// Load the Splash Background
			mMenuSplash = B360.Game.Content.Load<Texture2D>("OptionsSplash");

			// Load the Fonts
			mMenuTitleFont = B360.Game.Content.Load<SpriteFont>(@"Fonts\MenuTitleFont");
			mMenuFont = B360.Game.Content.Load<SpriteFont>(@"Fonts\MainMenuFont");
			mGameFont = B360.Game.Content.Load<SpriteFont>(@"Fonts\GameFont");
		}


		public override void Start()
		{
			mMenuOption = 0;

			base.Start();
		}


		public override void Update(GameTime gameTime)
		{
			// Control the menu with the Gamepad...
			bool bMoveStick = (B360.Game.ActivePad.State.ThumbSticks.Left.Length() > 0.15f);

			// Holding a direction repeats: a move at 1000 ms blocks further moves until past 1250
			// ms.
			if (gameTime.TotalGameTime.TotalMilliseconds - mMoveTime > 250)
			{
				if (B360.Game.ActivePad.State.IsButtonDown(Buttons.DPadDown) ||
					B360.Game.ActivePad.State.ThumbSticks.Left.Y < 0 && bMoveStick)
				{
					B360.Sounds.MenuDown.Play();

					// May go past the last entry here; the clamp below pulls it back to 4, though
					// the down sound has already played.
					mMenuOption++;
					mMoveTime = gameTime.TotalGameTime.TotalMilliseconds;
				}
				else if (B360.Game.ActivePad.State.IsButtonDown(Buttons.DPadUp) ||
					B360.Game.ActivePad.State.ThumbSticks.Left.Y > 0 && bMoveStick)
				{
					B360.Sounds.MenuUp.Play();

					mMenuOption--;
					mMoveTime = gameTime.TotalGameTime.TotalMilliseconds;
				}
			}

			// Clamp the option to prevent negative indices
			mMenuOption = (int)MathHelper.Clamp(mMenuOption, 0, mMenuOptions.Count - 1);

			// Check for a press on the A button...
			if (B360.Game.ActivePad.Pressed(Buttons.A))
			{
				// Menu selection
				MenuClicked();
			}

			// Y to buy the game if we're in trial
			if (B360.Game.ActivePad.Pressed(Buttons.Y) && B360.Game.ActivePad.CanBuyGame)
			{
				// Allow the Gamer to buy the game
				Guide.ShowMarketplace(B360.Game.ActivePad.Gamer.PlayerIndex);
			}
			else if (B360.Game.ActivePad.Pressed(Buttons.B) || // Back...
					 B360.Game.ActivePad.Pressed(Buttons.Back))  // Back...
			{
				// Play the Back sound
				B360.Sounds.MenuCancel.Play();

				// Set the active screen
				B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.Start));
			}

			base.Update(gameTime);
		}

		/// <summary>
		/// Give actions to each item in the menu
		/// </summary>
		protected void MenuClicked()
		{
			// Play the OK sound
			B360.Sounds.MenuOK.Play();

			switch (mMenuOption)
			{
				case 0:
					B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.Game));
					break;
				case 1:
					B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.Options));
					break;
				case 2:
					B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.Highscores));
					break;
				case 3:
					B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.Credits));
					break;
				case 4:
					// Exit is wrapped in a delegate handed to mSyncManager.stop along with true,
					// so the game leaves only when that delegate is invoked.
					B360.Game.mSyncManager.stop(delegate() { B360.Game.Exit(); }, true);
					break;
			}
		}

		public override void Stop()
		{
			base.Stop();
		}

		public override void Draw(GameTime gameTime)
		{
			// Draw the background
			if (mMenuSplash != null)
				B360.Game.Batch.Draw(mMenuSplash, Vector2.Zero, Color.White);

			string sTitle01 = "Hey Aliens";
			// Subtracting a negative Y offset moves the title 40 pixels below TSA.Top, and half
			// the measured width centres it on Center.X; the second line below sits 120 pixels
			// down.
			B360.Game.Batch.DrawBorderedText(mMenuTitleFont, sTitle01, new Vector2(B360.Game.Center.X, B360.Game.TSA.Top) - new Vector2(mMenuTitleFont.MeasureString(sTitle01).X / 2, -40), Color.Black, Color.Lime, 2);

			string sTitle02 = "Ill Mash You Up";
			B360.Game.Batch.DrawBorderedText(mMenuTitleFont, sTitle02, new Vector2(B360.Game.Center.X, B360.Game.TSA.Top) - new Vector2(mMenuTitleFont.MeasureString(sTitle02).X / 2, -120), Color.Black, Color.Lime, 2);

			float Tilt = -.15f;

			for (int i = 0; i < mMenuOptions.Count; i++)
			{
				Vector2 v2Size = mMenuFont.MeasureString(mMenuOptions[i]);
				// Entries step diagonally, 10 pixels right and 60 down per row: entry 2 lands at
				// (640, 490).
				Vector2 v2Pos = new Vector2(620 + i * 10, 370 + 60 * i);

				float Scale = (mMenuOption == i) ? 1.2f : 1.0f;
				Color cColor = (mMenuOption == i) ? new Color(10, 140, 25) : Color.White;
				Color cBorderColor = new Color(10, 60, 25);

				// An origin at half the text size makes the -0.15 radian tilt and the 1.2
				// highlight scale pivot around each entry's centre.
				B360.Game.Batch.DrawBorderedText(mMenuFont, mMenuOptions[i], v2Pos, cColor, Tilt, v2Size / 2, Scale, SpriteEffects.None, 0, cBorderColor, 2);
			}

			string sButtonText;

			if (Guide.IsTrialMode)
				sButtonText = "Buy this game to unlock\n" +
						 "Levels 6 to infinity\n" +
						 "Swappable Graphics packs\n\n" +
						 "Press Y to buy.";
			else
				sButtonText = "Press Y in game to\nswitch Graphics Packs";

			// Right-aligns the text against TSA.Right by subtracting its measured width, with its
			// top at the vertical centre of TSA.
			B360.Game.Batch.DrawString(mGameFont, sButtonText,
						 new Vector2(B360.Game.TSA.Right - mGameFont.MeasureString(sButtonText).X, B360.Game.TSA.Center.Y),
						 Color.White);

			base.Draw(gameTime);
		}
	}
}
