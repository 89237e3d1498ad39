/*
 * Scripts pad input through the running game to check how sign-in, sign-out and trial mode shape
 * the menus and play. Each test hands Run a local iterator whose yielded values are its steps: a
 * screen to wait for, a button, a predicate or a menu move. Assertions between steps read the
 * game's state directly or by field name through Get and Set. Guide.SimulateTrialMode is set
 * inside a script, before the steps that depend on it.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static HeyAliens.Tests.Driver;

namespace HeyAliens.Tests
{
    /// <summary>
    /// Sign-in, sign-out and the trial gate, through the real game and the LIVE stand-in.
    /// </summary>
    public class LiveTests
    {
        [Fact]
        public void StartSignsInThenOpensTheMenuWithGamerNameAndPicture()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return On(UIHelper.ScreenNames.Start);
                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
                yield return Buttons.Start;
                yield return On(UIHelper.ScreenNames.MainMenu);
                // Start is what signs player one in, so the gamer name must now be the current
                // user name and the picture a one-pixel-wide texture rather than the stored
                // default.
                Assert.Equal(Environment.UserName, Engine.GamerName);
                Assert.NotSame(Get<Texture2D>(Engine, "mDefaultGP"), Engine.GamerPicture);
                Assert.Equal(1, Engine.GamerPicture.Width);
            }
        }

        [Fact]
        public void SignOutInTheMenuShowsSignInChangedThenAGoesToStart()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                // Signing out from outside the game, with no button press, must be enough to bring
                // up the changed sign-in screen.
                Guide.SignOut(PlayerIndex.One);
                yield return On(UIHelper.ScreenNames.ChangedSignIn);
                yield return Buttons.A;
                Assert.Equal(UIHelper.ScreenNames.Start, Active.Name);
            }
        }

        [Fact]
        public void YInTheMenuOpensTheMarketplaceAndTheGameStaysInTrial()
        {
            bool tOpened = false;
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                // The flag is ORed on every frame, so a Guide that shows for only a few frames
                // during the Y step still counts.
                EachFrame = () => tOpened |= Guide.IsVisible;
                yield return Buttons.Y;
            }
            Assert.True(tOpened);
            // Opening the marketplace buys nothing, so trial mode is still on after the run.
            Assert.True(Guide.IsTrialMode);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LevelSixEndsTheGameOnlyInTrial(bool pTrial)
        {
            Run(Script);

            IEnumerable Script()
            {
                Guide.SimulateTrialMode = pTrial;
                yield return ToMenu();
                yield return Buttons.A;
                Screen tGame = Active;
                yield return (Func<bool>)(() => Get<int>(tGame, "Level") == 1);
                // Level 5 with a fresh 10 by 5 grid of zeros must read as a cleared wave, so the
                // next step waits for Level 6; the two cases then differ only in whether that ends
                // the game.
                Set(tGame, "Level", 5);
                Set(tGame, "mAliens", new int[10, 5]);
                yield return (Func<bool>)(() => Get<int>(tGame, "Level") == 6);
                Assert.Equal(pTrial, Get<bool>(tGame, "trialdead"));
                Assert.Equal(pTrial, Get<int>(tGame, "Lives") < 0);
            }
        }

        [Fact]
        public void GraphicsPacksStayInTrialAndCycleInTheFullGame()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                yield return Down(1);
                yield return Buttons.A;
                yield return Buttons.A;
                // In trial the pack stays HV, whether changed with A here or with Y in the steps
                // below.
                Assert.Equal("HV", B360.Graphics.Name);
                yield return Buttons.B;
                yield return Buttons.A;
                yield return Buttons.Y;
                Assert.Equal("HV", B360.Graphics.Name);
                // Turning trial off mid-run lets the same Y step move the pack from HV to Retro.
                Guide.SimulateTrialMode = false;
                yield return Buttons.Y;
                Assert.Equal("Retro", B360.Graphics.Name);
                yield return Buttons.Start;
                yield return Buttons.Back;
                yield return Down(1);
                yield return Buttons.A;
                // From Retro, each A on this Options entry must step through Fuzed and JustBlocks
                // and wrap back to HV.
                foreach (string tPack in new[] { "Fuzed", "JustBlocks", "HV" })
                {
                    yield return Buttons.A;
                    Assert.Equal(tPack, B360.Graphics.Name);
                }
            }
        }
    }
}
