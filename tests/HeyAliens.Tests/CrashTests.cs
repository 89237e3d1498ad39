using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static HeyAliens.Tests.Driver;

namespace HeyAliens.Tests
{
    /// <summary>
    /// An error in the game, run as Program.Main runs it: GPOD, then CrashScreen.
    /// </summary>
    public class CrashTests
    {
        /// <summary>
        /// Game.Instance is static and non-public; it tells which game is running, GPOD,
        /// CrashScreen or the game.
        /// </summary>
        private static readonly PropertyInfo mInstance = typeof(Game).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Waits for the running game to be a T that has loaded its content.
        /// </summary>
        private static T Await<T>(string pLoaded) where T : Game
        {
            DateTime tDeadline = DateTime.Now.AddSeconds(30);
            // The named field is expected to be set in LoadContent, so a non-null value means
            // content is loaded; the wait gives up after 30 s.
            while (!(mInstance.GetValue(null) is T tGame && Get<object>(tGame, pLoaded) != null))
            {
                if (DateTime.Now > tDeadline)
                    throw new TimeoutException("No " + typeof(T).Name);
                Thread.Sleep(50);
            }
            return (T)mInstance.GetValue(null);
        }

        /// <summary>
        /// Holds a button on a new pad in the running game.
        /// </summary>
        private static void Hold(Buttons pButton)
        {
            // Each press attaches a new pad; the half second gives the running game time to see it
            // before the button goes down.
            Pad.Attach();
            Thread.Sleep(500);
            Pad.Button(pButton, true);
        }

        /// <summary>
        /// Runs the game as Program.Main does while another thread works the screens.
        /// </summary>
        private static void Crash(Action pDrive)
        {
            Exception tFailure = null;
            Reset(false);
            Thread tDriver = new Thread(() =>
            {
                try
                {
                    pDrive();
                }
                catch (Exception e)
                {
                    // A failing step exits the running game so Run returns and the failure reaches
                    // the assert.
                    tFailure = e;
                    ((Game)mInstance.GetValue(null)).Exit();
                }
            });
            tDriver.Start();
            B360.Run<AliensGame>();
            // Run has returned by now, so every screen has exited; the join only collects the
            // driver's result.
            tDriver.Join();
            Assert.Null(tFailure);
        }

        [Fact]
        public void AnErrorShowsGpodWhereBackExitsAndYLeadsToCrashScreen()
        {
            string tPlanet = Path.Combine(AppContext.BaseDirectory, "Content", "Planet.xnb");
            // Hiding Planet.xnb makes loading it fail; finally restores it even when the test
            // fails.
            File.Move(tPlanet, tPlanet + ".gone");
            try
            {
                string tShown = null;
                Crash(() =>
                {
                    tShown = Get<string>(Await<GPOD>("mSpriteBatch"), "mErrString");
                    Hold(Buttons.Back);
                });
                // GPOD's text names the asset that could not load.
                Assert.Contains("Planet", tShown);
                Crash(() =>
                {
                    Await<GPOD>("mSpriteBatch");
                    // Y on GPOD is expected to end in CrashScreen, with a NullReferenceException
                    // as its error.
                    Hold(Buttons.Y);
                    tShown = Get<string>(Await<CrashScreen>("mFont"), "mErrString");
                    Hold(Buttons.Back);
                });
                Assert.Contains("NullReferenceException", tShown);
            }
            finally
            {
                File.Move(tPlanet + ".gone", tPlanet);
            }
        }
    }
}
