/*
 * Plays a second console against the game's online score sync and checks how the menu's Exit waits
 * for it. JoinAsOtherConsole finds and joins the game's session and waits for the game's scores.
 * The game must then merge the scores it gets back and leave the session when the other side goes.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;
using static HeyAliens.Tests.Driver;

namespace HeyAliens.Tests
{
    /// <summary>
    /// Online score sync and the menu's Exit, with the test playing another console.
    /// </summary>
    public class SyncTests
    {
        private NetworkSession mOther;

        /// <summary>
        /// Another console joins the game's sync session.
        /// </summary>
        private IEnumerable JoinAsOtherConsole()
        {
            SignedInGamer[] tGamers = { new SignedInGamer("Other", PlayerIndex.One) };
            NetworkSessionProperties tProperties = new NetworkSessionProperties();
            // Property 0 set to 0 is the filter for the game's session; the foreign session below
            // uses 1, so Find must skip it.
            tProperties[0] = 0;
            AvailableNetworkSessionCollection tFound = null;
            yield return (Func<bool>)(() => (tFound = NetworkSession.Find(NetworkSessionType.PlayerMatch, tGamers, tProperties)).Count > 0);
            mOther = NetworkSession.Join(tFound[0]);
            // Data arrives as soon as the game sees the other console join, before any Exit.
            yield return (Func<bool>)(() => mOther.LocalGamers[0].IsDataAvailable);
        }

        [Fact]
        public void SyncSwapsScoresWithAnotherConsoleAndExitWaitsForIt()
        {
            Score[] tTheirs = Enumerable.Range(1, 20).Select(i => new Score("Other " + i, i * 45000 + 1)).ToArray();
            Score[] tExpected = null;
            Run(Script);
            Assert.Equal(tExpected, Engine.Scores);
            Assert.Empty(mOther.RemoteGamers);
            Run(OtherLeaves);

            IEnumerable Script()
            {
                Guide.SimulateTrialMode = false;
                NetworkSessionProperties tForeignGame = new NetworkSessionProperties();
                tForeignGame[0] = 1;
                NetworkSession tForeign = NetworkSession.Create(NetworkSessionType.PlayerMatch, new[] { new SignedInGamer("Foreign", PlayerIndex.One) }, 2, 0, tForeignGame);
                yield return ToMenu();
                yield return JoinAsOtherConsole();
                // The game must not have joined the foreign session, which differs only in
                // property 0.
                Assert.Empty(tForeign.RemoteGamers);
                PacketReader tReader = new PacketReader();
                NetworkGamer tSender;
                mOther.LocalGamers[0].ReceiveData(tReader, out tSender);
                // The game sends its 20 scores as name and score pairs, in list order.
                Assert.Equal(Engine.Scores, Enumerable.Range(0, 20).Select(i => new Score(tReader.ReadString(), tReader.ReadInt32())));
                // The merged list keeps the game's top ten and 20th entry and takes the other
                // console's top nine; with i * 45000 + 1, those are 540001 up to 900001, 20
                // entries in all, sorted descending.
                tExpected = Engine.Scores.Take(10).Concat(tTheirs.OrderByDescending(s => s.GameScore).Take(9)).Append(Engine.Scores[19]).OrderByDescending(s => s.GameScore).ToArray();
                yield return Down(4);
                yield return Buttons.A;
                // After Exit and ten further steps the game must still be in the session, waiting
                // for the reply.
                yield return 10;
                Assert.Single(mOther.RemoteGamers);
                PacketWriter tWriter = new PacketWriter();
                foreach (Score tScore in tTheirs)
                {
                    tWriter.Write(tScore.Name);
                    tWriter.Write(tScore.GameScore);
                }
                mOther.LocalGamers[0].SendData(tWriter, SendDataOptions.ReliableInOrder);
                // The predicate never holds, so this step lasts until the run ends, which the Exit
                // is expected to bring about once the scores arrive.
                yield return (Func<bool>)(() => false);
            }

            IEnumerable OtherLeaves()
            {
                Guide.SimulateTrialMode = false;
                yield return ToMenu();
                yield return JoinAsOtherConsole();
                yield return Down(4);
                yield return Buttons.A;
                // The other console leaves without replying, and the Exit must still end the game.
                mOther.Dispose();
                yield return (Func<bool>)(() => false);
            }
        }

        [Fact]
        public void SignOutDuringSyncLeavesTheSession()
        {
            Run(Script);

            IEnumerable Script()
            {
                Guide.SimulateTrialMode = false;
                yield return ToMenu();
                yield return JoinAsOtherConsole();
                Guide.SignOut(PlayerIndex.One);
                yield return On(UIHelper.ScreenNames.ChangedSignIn);
                Assert.Empty(mOther.RemoteGamers);
            }
        }

        [Fact]
        public void ExitInTrialEndsTheGameWithoutSync()
        {
            Run(Script);

            IEnumerable Script()
            {
                yield return ToMenu();
                // In trial the game hosts no sync session, so Exit has nothing to wait for.
                Assert.Empty(NetworkSession.sHosted);
                yield return Down(4);
                yield return Buttons.A;
                yield return (Func<bool>)(() => false);
            }
        }
    }
}
