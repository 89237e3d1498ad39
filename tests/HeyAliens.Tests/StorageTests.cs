/*
 * Checks that scores reach the save device after a game over and come back at the next sign-in.
 * The scores file is read directly from disk, and a read counts only once all 20 name and score
 * pairs are present.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static HeyAliens.Tests.Driver;

namespace HeyAliens.Tests
{
    /// <summary>
    /// Scores saved to the save device after a game over and loaded at the next sign-in.
    /// </summary>
    public class StorageTests
    {
        /// <summary>
        /// The path is built from the XDG_DATA_HOME variable, the game's container name and its
        /// scores file name.
        /// </summary>
        private static string ScoresFile
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), B360.containerName, B360.fileName_scores); }
        }

        /// <summary>
        /// The saved scores, or null while the file is not all written.
        /// </summary>
        private static Score[] ReadSaved()
        {
            // A missing file and a short read both throw an IOException, as EndOfStreamException
            // and FileNotFoundException derive from it, so a file still being written gives null
            // and the caller polls again.
            try
            {
                using (BinaryReader tReader = new BinaryReader(File.OpenRead(ScoresFile)))
                    return Enumerable.Range(0, 20).Select(i => new Score(tReader.ReadString(), tReader.ReadInt32())).ToArray();
            }
            catch (IOException)
            {
                return null;
            }
        }

        [Fact]
        public void ScoresAreSavedAtGameOverAndLoadedAtTheNextSignIn()
        {
            Score[] tSaved = null;
            Run(FirstRun);
            Run(SecondRun, true);

            IEnumerable FirstRun()
            {
                Score[] tDefaults = (Score[])Engine.Scores.Clone();
                yield return ToMenu();
                yield return (Func<bool>)(() => B360.SaveDevice != null && B360.SaveDevice.IsReady);
                Assert.Equal(tDefaults, Engine.Scores);
                // Reaching the menu and a ready save device must not write the file yet; only the
                // game over does.
                Assert.False(File.Exists(ScoresFile));
                yield return Buttons.A;
                Set(Active, "Score", 123456);
                // Pushing the aliens far down ends the game, as in the play tests.
                Set(Active, "mAlienPos", new Vector2(0, 2000));
                yield return (Func<bool>)(() => (tSaved = ReadSaved()) != null && tSaved.Contains(new Score(Engine.GamerName, 123456)));
                // The saved file must match the in-memory list, order included.
                Assert.Equal(Engine.Scores, tSaved);
            }

            IEnumerable SecondRun()
            {
                yield return ToMenu();
                yield return (Func<bool>)(() => B360.SaveDevice != null && B360.SaveDevice.IsReady);
                // The second run must load exactly what the first run saved.
                Assert.Equal(tSaved, Engine.Scores);
                yield return Down(2);
                yield return Buttons.A;
                Assert.Equal(UIHelper.ScreenNames.Highscores, Active.Name);
                Assert.Contains(new Score(Engine.GamerName, 123456), Engine.Scores.Take(10));
            }
        }
    }
}
