/*
 * Drives each screen with pad input through the running game, from splash and music through the
 * menu, options, high scores and a full game. Each test gives Run an iterator of steps, and the
 * assertions between steps read the game's fields by name with Get or change them with Set.
 * Several steps put the game into a state that is slow to reach by play, such as the last life or
 * aliens near the bottom, so the outcome comes within a few frames. Menu positions are reached
 * with Down from the top entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static HeyAliens.Tests.Driver;

namespace HeyAliens.Tests
{
    /// <summary>
    /// The screens, driven by a pad through the real game.
    /// </summary>
    public class ScreenTests
    {
        [Fact]
        public void StartShowsSplashThenStartScreenWithMusicPlaylist()
        {
            List<string> tScreens = new List<string>();
            Run(Script);

            IEnumerable Script()
            {
                // A name is added only when it differs from the last one, so the list holds the
                // distinct screens in the order they appeared.
                EachFrame = () => { if (tScreens.Count == 0 || tScreens[^1] != Active.Name) tScreens.Add(Active.Name); };
                yield return On(UIHelper.ScreenNames.Start);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Same(Engine.Music[0], MediaPlayer.Queue.ActiveSong);
                // Stopping the player must move the queue on to the second song and keep playing,
                // so the music runs as a playlist.
                MediaPlayer.Stop();
                Assert.Same(Engine.Music[1], MediaPlayer.Queue.ActiveSong);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
            Assert.Equal(new[] { UIHelper.ScreenNames.Splash, UIHelper.ScreenNames.Start }, tScreens);
        }

        [Fact]
        public void MainMenuMovesAndOpensEachScreenThenBackReturns()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                Screen tMenu = Active;
                yield return Down(2);
                Assert.Equal(2, Get<int>(tMenu, "mMenuOption"));
                // DPadUp moves the selection from 2 to 1; the 300 ms wait comes before the check
                // and before the next input.
                yield return Buttons.DPadUp;
                yield return TimeSpan.FromMilliseconds(300);
                Assert.Equal(1, Get<int>(tMenu, "mMenuOption"));
                foreach (short tStick in new short[] { 32767, -32767 })
                {
                    // The stick is held at full deflection for one step, then centred; positive
                    // moves the selection from 1 to 2, negative moves it back to 1.
                    Pad.Axis(1, tStick);
                    yield return 0;
                    Pad.Axis(1, 0);
                    yield return TimeSpan.FromMilliseconds(300);
                    Assert.Equal(tStick > 0 ? 2 : 1, Get<int>(tMenu, "mMenuOption"));
                }
                string[] tScreens = { UIHelper.ScreenNames.Options, UIHelper.ScreenNames.Highscores, UIHelper.ScreenNames.Credits };
                for (int i = 0; i < 3; i++)
                {
                    // Down(i + 1) counts from the top entry, so after each return the menu must be
                    // back at its first entry: Down(2) reaches Highscores and Down(3) reaches
                    // Credits.
                    if (i > 0)
                        yield return Down(i + 1);
                    yield return Buttons.A;
                    Assert.Equal(tScreens[i], Active.Name);
                    // High scores are left with Back and the other two with B, so both ways out
                    // are checked.
                    yield return i == 1 ? Buttons.Back : Buttons.B;
                    Assert.Equal(UIHelper.ScreenNames.MainMenu, Active.Name);
                }
                // B on the menu itself returns to the start screen.
                yield return Buttons.B;
                Assert.Equal(UIHelper.ScreenNames.Start, Active.Name);
            }
        }

        [Fact]
        public void OptionsToggleMusicAndStepAndWrapVolumes()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                yield return Down(1);
                yield return Buttons.A;
                yield return Down(1);
                yield return Buttons.A;
                Assert.False(Engine.MusicEnabled);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                // The first A on the sound entry gives 0 and the second gives 1, so it steps by
                // one and wraps after its top value; the master volume is a tenth of the setting,
                // so 1 gives 0.1.
                yield return Buttons.A;
                Assert.True(Engine.MusicEnabled);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                yield return Down(1);
                yield return Buttons.A;
                Assert.Equal(0, Engine.SoundVolume);
                yield return Buttons.A;
                Assert.Equal(1, Engine.SoundVolume);
                Assert.Equal(0.1f, SoundEffect.MasterVolume, 3);
                yield return Down(1);
                yield return Buttons.A;
                Assert.Equal(6, Engine.MusicVolume);
                Assert.Equal(0.6f, MediaPlayer.Volume, 3);
                // From 6, stepping by one, four presses reach 10 and the fifth wraps to 0.
                for (int i = 0; i < 5; i++)
                    yield return Buttons.A;
                Assert.Equal(0, Engine.MusicVolume);
                yield return Buttons.B;
                Assert.Equal(UIHelper.ScreenNames.MainMenu, Active.Name);
            }
        }

        [Fact]
        public void HighscoresShowTheTenBestSorted()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                // The array is reversed in place, and tShown reads Engine.Scores itself, so
                // opening the screen must sort that same array back into descending order.
                Array.Reverse(Engine.Scores);
                yield return Down(2);
                yield return Buttons.A;
                Assert.Equal(UIHelper.ScreenNames.Highscores, Active.Name);
                int[] tShown = Engine.Scores.Take(10).Select(s => s.GameScore).ToArray();
                Assert.Equal(new[] { 1000000, 900000, 800000, 700000, 600000, 400000, 200000, 100000, 50000, 10000 }, tShown);
            }
        }

        [Fact]
        public void PlayFiresScoresLosesLivesPausesAndDies()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                yield return Buttons.A;
                Screen tGame = Active;
                Assert.Equal(UIHelper.ScreenNames.Game, tGame.Name);
                yield return (Func<bool>)(() => Get<int>(tGame, "Level") == 1);
                float tStartX = Get<Vector2>(tGame, "mPlayerPos").X;
                // Axis 0 is held at its maximum for one step; after three more, the player's X
                // must have grown.
                Pad.Axis(0, 32767);
                yield return 0;
                Pad.Axis(0, 0);
                yield return 3;
                Assert.True(Get<Vector2>(tGame, "mPlayerPos").X > tStartX);
                // A is held until a shot scores, then released while the test waits for an alien
                // hit to take Lives below 5.
                Pad.Button(Buttons.A, true);
                yield return (Func<bool>)(() => Get<int>(tGame, "Score") > 0);
                Pad.Button(Buttons.A, false);
                yield return (Func<bool>)(() => Get<int>(tGame, "Lives") < 5);
                yield return Buttons.Start;
                Assert.True(Get<bool>(tGame, "isPaused"));
                yield return Buttons.Start;
                Assert.False(Get<bool>(tGame, "isPaused"));
                Set(tGame, "Lives", 0);
                Set(tGame, "Score", 654321);
                Vector2[,] tLasers = Get<Vector2[,]>(tGame, "mAlienLasers");
                // With Lives at 0, two alien lasers placed at the player's position plus (20, 16)
                // must hit, so Lives drops below 0 and the game ends outside trial.
                tLasers[0, 3] = tLasers[0, 4] = Get<Vector2>(tGame, "mPlayerPos") + new Vector2(20, 16);
                yield return (Func<bool>)(() => Get<int>(tGame, "Lives") < 0);
                Assert.False(Get<bool>(tGame, "trialdead"));
                int tScore = Get<int>(tGame, "Score");
                // Exactly one entry with the gamer's name and final score shows the score was
                // recorded once.
                Assert.Single(Engine.Scores, new Score(Engine.GamerName, tScore));
                yield return Buttons.Start;
                Assert.Equal(UIHelper.ScreenNames.MainMenu, Active.Name);
                yield return Buttons.A;
                // tGame still comes from the first game, so A must restart that same screen
                // object.
                yield return (Func<bool>)(() => Get<int>(tGame, "Level") == 1);
                Set(tGame, "Score", 123456);
                // Moving the aliens to 200 above the bottom of TSA ends the game without touching
                // Lives, and that score is also recorded once.
                Set(tGame, "mAlienPos", new Vector2(Engine.TSA.Left, Engine.TSA.Bottom - 200));
                yield return (Func<bool>)(() => Get<int>(tGame, "Lives") < 0);
                Assert.Single(Engine.Scores, new Score(Engine.GamerName, 123456));
                yield return Buttons.Start;
                yield return Buttons.A;
                yield return Buttons.Start;
                Assert.True(Get<bool>(tGame, "isPaused"));
                // Start pauses, and Back from the pause leaves straight to the menu.
                yield return Buttons.Back;
                Assert.Equal(UIHelper.ScreenNames.MainMenu, Active.Name);
            }
        }
    }
}
