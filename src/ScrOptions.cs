/*
 * Shows an options list whose rows pair a label with its current setting, moves between rows with
 * the D-pad or left stick, and changes the chosen setting when A is pressed. mMenuValues runs
 * parallel to mMenuOptions by index. Start refreshes entries 1 to 4 from the game, and MenuClicked
 * rewrites the entry it just changed so Draw shows the new value. Selection is clamped to 1
 * through 5, so row 0 is neither selectable nor drawn.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace HeyAliens
{
	public class ScrOptions : Screen
	{
		#region Fields

		protected Texture2D mOptionsSplash;
		protected SpriteFont mMenuFont;
		protected SpriteFont mGameFont;

		protected List<string> mMenuOptions = new List<string>();
		/// <summary>
		/// Holds one value per option except Back, so it has five entries against six options; Draw
		/// never reads a value for the last row.
		/// </summary>
		protected List<string> mMenuValues = new List<string>();

		protected int mMenuOption;

		protected double mMoveTime;

		#endregion

		public ScrOptions()
			: base(UIHelper.ScreenNames.Options)
		{
			// Add all of the Menu Items
			mMenuOptions.Add("Sound Pack");
			mMenuOptions.Add("Graphics Pack");
			mMenuOptions.Add("Music");
			mMenuOptions.Add("Sound Volume");
			mMenuOptions.Add("Music Volume");
			mMenuOptions.Add("Back");

			// Setup default Menu Values
			mMenuValues.Add(B360.Sounds.Name);
			mMenuValues.Add(B360.Graphics.Name);
			mMenuValues.Add(B360.Game.MusicEnabled ? "Yes" : "No");
			mMenuValues.Add(B360.Game.SoundVolume.ToString());
			mMenuValues.Add(B360.Game.MusicVolume.ToString());

			// Load the Splash Background
			mOptionsSplash = B360.Game.Content.Load<Texture2D>("OptionsSplash");

			// Load the Fonts
			mMenuFont = B360.Game.Content.Load<SpriteFont>(@"Fonts\MainMenuFont");
			mGameFont = B360.Game.Content.Load<SpriteFont>(@"Fonts\GameFont");
		}


		public override void Start()
		{
			// Starts on row 1, the first row the clamp in Update allows.
			mMenuOption = 1;

			// Update Menu Values
			mMenuValues[1] = B360.Graphics.Name;
			mMenuValues[2] = B360.Game.MusicEnabled ? "Yes" : "No";
			mMenuValues[3] = B360.Game.SoundVolume.ToString();
			mMenuValues[4] = B360.Game.MusicVolume.ToString();

			base.Start();
		}


		public override void Update(GameTime gameTime)
		{
			// Control the menu with the Gamepad...
			bool bMoveStick = (B360.Game.ActivePad.State.ThumbSticks.Left.Length() > 0.15f);

			if (gameTime.TotalGameTime.TotalMilliseconds - mMoveTime > 250)
			{
				if (B360.Game.ActivePad.State.IsButtonDown(Buttons.DPadDown) ||
					B360.Game.ActivePad.State.ThumbSticks.Left.Y < 0 && bMoveStick)
				{
					B360.Sounds.MenuDown.Play();

					// Can exceed 5 or fall to 0 here; the clamp below returns it to the 1 to 5
					// range before MenuClicked reads it.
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
			mMenuOption = (int)MathHelper.Clamp(mMenuOption, 1, mMenuOptions.Count - 1);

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
				B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.MainMenu));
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
				case 1:
          // Each case applies the change first and then re-reads the game's value into
          // mMenuValues, so the row shows what the game holds after the call.
          B360.Game.ChangeGraphicsPack();
					mMenuValues[1] = B360.Graphics.Name;
					break;
				case 2:
					B360.Game.MusicEnabled = !B360.Game.MusicEnabled;
					mMenuValues[2] = B360.Game.MusicEnabled ? "Yes" : "No";
					break;
				case 3:
					B360.Game.IncreaseSoundVolume();
					mMenuValues[3] = B360.Game.SoundVolume.ToString();
					break;
				case 4:
					B360.Game.IncreaseMusicVolume();
					mMenuValues[4] = B360.Game.MusicVolume.ToString();
					break;
				case 5:
					// Back
					B360.Game.SetActiveScreen(B360.Game.GetScreenIDByName(UIHelper.ScreenNames.MainMenu));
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
			if (mOptionsSplash != null)
				B360.Game.Batch.Draw(mOptionsSplash, Vector2.Zero, Color.White);

			// On the Back row v2Value keeps the previous row's position, but it is only drawn for
			// rows that have a value.
			Vector2 v2Load = Vector2.Zero;
			Vector2 v2Value = Vector2.Zero;

			for (int i = 1; i < mMenuOptions.Count; i++)
			{
				// For the Back row, the X position adds half the text width and the origin below
				// subtracts the full width, which centres the word on Center.X at y 515.
				if (i == mMenuOptions.Count - 1)
				{
					// Center properly
					v2Load = new Vector2((B360.Game.Center.X + mMenuFont.MeasureString(mMenuOptions[i]).X / 2), 165 + 70 * i);
				}
				else
				{
					// The label origin is its full width, so the label ends 20 pixels left of
					// Center.X while the value starts 20 pixels right of it; row 1 sits at y 235
					// and row 4 at y 445.
					v2Load = new Vector2(B360.Game.Center.X - 20, 165 + 70 * i);
					v2Value = new Vector2(B360.Game.Center.X + 20, 165 + 70 * i);
				}

				Vector2 v2Size = mMenuFont.MeasureString(mMenuOptions[i]);
				float Scale = (mMenuOption == i) ? 1.2f : 1.0f;
				Color cColor = (mMenuOption == i) ? new Color(25, 50, 140) : Color.White;
				Color cBorderColor = (mMenuOption == i) ? new Color(10, 25, 60) : Color.Black;
				B360.Game.Batch.DrawBorderedText(mMenuFont, mMenuOptions[i], v2Load, cColor, 0, new Vector2(v2Size.X, v2Size.Y / 2), Scale, SpriteEffects.None, 0, cBorderColor, 2);
				if (i != mMenuOptions.Count - 1)
				{
					// Values use an X origin of zero, so they grow rightwards from v2Value;
					// selected rows get the blue fill, dark border and 1.2 scale.
					B360.Game.Batch.DrawBorderedText(mMenuFont, mMenuValues[i], v2Value, cColor, 0, new Vector2(0, v2Size.Y / 2), Scale, SpriteEffects.None, 0, cBorderColor, 2);
				}
			}

			string sButtonText;
			if (Guide.IsTrialMode)
				sButtonText = "Buy this game to unlock\n" +
						 "Levels 6 to infinity\n" +
						 "Swappable Graphics packs\n\n" +
						 "Press Y to buy.";
			else
				sButtonText = "Press Y in game to\nswitch Graphics Packs";

			B360.Game.Batch.DrawString(mGameFont, sButtonText,
						 new Vector2(B360.Game.TSA.Right - mGameFont.MeasureString(sButtonText).X, B360.Game.TSA.Center.Y),
						 Color.White);

			base.Draw(gameTime);
		}
	}
}
