using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HeyAliens.Tests
{
    /// <summary>
    /// A virtual pad on MonoGame's own SDL. It shows up as the next free PlayerIndex.
    /// </summary>
    public static unsafe class Pad
    {
        /// <summary>
        /// Sequential keeps this field order, which must match SDL's virtual joystick description
        /// field for field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Desc
        {
            public ushort Version, Type, Axes, Buttons, Hats, Vendor, Product, Padding;
            public uint ButtonMask, AxisMask;
            public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        private static IntPtr mJoystick;

        /// <summary>
        /// The buttons in SDL's order for a virtual game controller.
        /// </summary>
        private static readonly Buttons[] mOrder = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown };

        private static IntPtr Function(string pName)
        {
            // The exports come from the SDL library MonoGame loaded, so the pad lands in the same
            // SDL the game polls.
            object tLibrary = typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            return NativeLibrary.GetExport((IntPtr)tLibrary, pName);
        }

        public static void Attach()
        {
            Desc tDesc = new Desc { Version = 1, Type = 1, Axes = 6, Buttons = 15, Name = Marshal.StringToHGlobalAnsi("Test Pad") };
            int tIndex = ((delegate* unmanaged<Desc*, int>)Function("SDL_JoystickAttachVirtualEx"))(&tDesc);
            // Only the last attached pad is kept; Button and Axis act on it alone.
            mJoystick = ((delegate* unmanaged<int, IntPtr>)Function("SDL_JoystickOpen"))(tIndex);
        }

        /// <summary>
        /// The SDL button index is the position in mOrder; a button not listed there gives -1.
        /// </summary>
        public static void Button(Buttons pButton, bool pDown)
        {
            ((delegate* unmanaged<IntPtr, int, byte, int>)Function("SDL_JoystickSetVirtualButton"))(mJoystick, Array.IndexOf(mOrder, pButton), (byte)(pDown ? 1 : 0));
        }

        /// <summary>
        /// LeftX=0 LeftY=1 (+ is down) RightX=2 RightY=3.
        /// </summary>
        public static void Axis(int pAxis, short pValue)
        {
            ((delegate* unmanaged<IntPtr, int, short, int>)Function("SDL_JoystickSetVirtualAxis"))(mJoystick, pAxis, pValue);
        }
    }

    /// <summary>
    /// Runs the real game loop and steps a script once a frame. A script yields a button (down
    /// until pad one reads it, then three frames to settle), an int (frames to wait, 0 for the
    /// next frame), a TimeSpan (game time to wait), a Func&lt;bool&gt; (wait until true) or
    /// another script. The game exits when the script ends.
    /// </summary>
    public class Driver : GameComponent
    {
        /// <summary>
        /// Engine is the game of the current Run. EachFrame runs first in every Driver update and
        /// is cleared by Reset.
        /// </summary>
        public static AliensGame Engine;
        public static Action EachFrame;

        private Stack<IEnumerator> mScripts = new Stack<IEnumerator>();
        private int mFrames;
        private TimeSpan mUntilTime;
        private Func<bool> mUntil;
        private Buttons? mHeld;
        /// <summary>
        /// A wall-clock deadline, so a script that waits forever still fails.
        /// </summary>
        private DateTime mDeadline = DateTime.Now.AddSeconds(60);

        private Driver(Game pGame, IEnumerable pScript)
            : base(pGame)
        {
            // Below the default order 0, so this updates before components left at the default.
            UpdateOrder = -1;
            mScripts.Push(pScript.GetEnumerator());
        }

        /// <summary>
        /// Starts a fresh game, runs the script in it and disposes of it.
        /// </summary>
        /// <param name="pScript">Makes the script.</param>
        /// <param name="pKeepSaves">Keep the save folder of the last run.</param>
        public static void Run(Func<IEnumerable> pScript, bool pKeepSaves = false)
        {
            Reset(pKeepSaves);
            // The using disposes of the game even when Run throws; the music is stopped first in
            // finally.
            using (Engine = new AliensGame())
            {
                // The pad is attached before Run, so it is there from the first frame.
                Pad.Attach();
                Engine.Components.Add(new Driver(Engine, pScript()));
                try
                {
                    Engine.Run();
                }
                finally
                {
                    Silence();
                }
            }
        }

        /// <summary>
        /// Clears what one game leaves behind in statics, as a new process would.
        /// </summary>
        public static void Reset(bool pKeepSaves)
        {
            // Tests share these statics, which is why they cannot run in parallel.
            Silence();
            // The next game must not find the last one or a texture cached for its device.
            typeof(B360).GetProperty("Game").SetValue(null, null);
            typeof(SpriteBatchExtensions).GetField("mTexture", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            B360.SaveDevice = null;
            // Every test starts in trial mode, with no Guide shown and nobody signed in.
            Guide.SimulateTrialMode = true;
            Guide.IsVisible = false;
            Guide.mSignInPending = false;
            Array.Clear(Gamer.SignedInGamers.mGamers);
            NetworkSession.sHosted.Clear();
            EachFrame = null;
            if (!pKeepSaves)
            {
                // A new temp folder per run, so saves start empty; pKeepSaves reuses the last one.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("HeyAliens").FullName);
            }
        }

        /// <summary>
        /// Stops the music and unhooks the playlist of the last game.
        /// </summary>
        private static void Silence()
        {
            // Nulling the event's backing field drops the handlers the last game added.
            typeof(MediaPlayer).GetField("MediaStateChanged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            MediaPlayer.Stop();
        }

        public override void Update(GameTime gameTime)
        {
            if (DateTime.Now > mDeadline)
                throw new TimeoutException("The script is stuck at " + mScripts.Peek().Current);
            if (EachFrame != null)
                EachFrame();
            if (mHeld != null)
            {
                // The button stays down until pad one reads it, so a press is never lost between
                // frames; then it is released and three frames pass.
                if (!GamePad.GetState(PlayerIndex.One).IsButtonDown(mHeld.Value))
                    return;
                Pad.Button(mHeld.Value, false);
                mHeld = null;
                mFrames = 3;
            }
            if (mFrames > 0)
            {
                mFrames--;
                return;
            }
            // A time wait and a condition wait must both be over before the script moves on.
            if (gameTime.TotalGameTime < mUntilTime || (mUntil != null && !mUntil()))
                return;
            mUntil = null;
            // Finished nested scripts pop back to the one that yielded them.
            while (mScripts.Count > 0 && !mScripts.Peek().MoveNext())
                mScripts.Pop();
            if (mScripts.Count == 0)
            {
                // Exit ends Engine.Run, which returns to Run.
                Engine.Exit();
                return;
            }
            switch (mScripts.Peek().Current)
            {
                case Buttons tButton:
                    Pad.Button(tButton, true);
                    mHeld = tButton;
                    break;
                case int tFrames:
                    mFrames = tFrames;
                    break;
                case TimeSpan tTime:
                    // Relative to game time now, not to when the script started.
                    mUntilTime = gameTime.TotalGameTime + tTime;
                    break;
                case Func<bool> tUntil:
                    mUntil = tUntil;
                    break;
                case IEnumerable tScript:
                    // The nested script runs to its end before this one resumes.
                    mScripts.Push(tScript.GetEnumerator());
                    break;
            }
        }

        #region Script steps

        public static T Get<T>(object pObject, string pField)
        {
            return (T)Field(pObject.GetType(), pField).GetValue(pObject);
        }

        public static void Set(object pObject, string pField, object pValue)
        {
            Field(pObject.GetType(), pField).SetValue(pObject, pValue);
        }

        private static FieldInfo Field(Type pType, string pField)
        {
            // Private fields of base classes are found by walking up the type chain.
            return pType.GetField(pField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(pType.BaseType, pField);
        }

        public static Screen Active
        {
            get { return Get<Screen>(Engine, "mActiveScreen"); }
        }

        /// <summary>
        /// Waits until the named screen is the active one.
        /// </summary>
        public static Func<bool> On(string pScreen)
        {
            return () => Active != null && Active.Name == pScreen;
        }

        /// <summary>
        /// From the game's start: Start on the pad, sign in, main menu.
        /// </summary>
        public static IEnumerable ToMenu()
        {
            yield return On(UIHelper.ScreenNames.Start);
            yield return Buttons.Start;
            yield return On(UIHelper.ScreenNames.MainMenu);
        }

        /// <summary>
        /// Moves a menu down with the DPad, waiting out its 250 ms between moves.
        /// </summary>
        public static IEnumerable Down(int pTimes)
        {
            for (int i = 0; i < pTimes; i++)
            {
                yield return Buttons.DPadDown;
                // 300 ms is longer than the menu's 250 ms between moves, so no press is dropped.
                yield return TimeSpan.FromMilliseconds(300);
            }
        }

        #endregion
    }
}
