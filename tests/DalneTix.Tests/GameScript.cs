using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;

namespace DalneTix.Tests
{
    /// <summary>
    /// Plays the real game in a process of its own: Main builds Game1 as Program.Main does,
    /// attaches a virtual pad through SDL and runs a scenario, one step per drawn frame. A
    /// scenario is an iterator; each yield waits that many frames. Checks that fail are printed
    /// and make the exit code 1.
    /// </summary>
    class GameScript : DrawableGameComponent
    {
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LB = 9, RB = 10, Up = 11, Down = 12, Left = 13, Right = 14;
        public const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, LT = 4, RT = 5;

        public static Game1 TheGame;
        public static int Failures;
        static int device = -1;
        static IntPtr pad;
        IEnumerator<int> steps;
        int wait;
        int frames;
        int maxFrames;

        GameScript(Game1 game, IEnumerable<int> scenario, int maxFrames) : base(game)
        {
            steps = scenario.GetEnumerator();
            this.maxFrames = maxFrames;
        }

        public static int Main(string[] args)
        {
            MethodInfo scenario = typeof(Scenarios).GetMethod(args[0]);
            TheGame = new Game1();
            Attach();
            TheGame.Components.Add(new GameScript(TheGame, (IEnumerable<int>)scenario.Invoke(null, null), 6000));
            TheGame.Run();
            Console.WriteLine(Failures == 0 ? "SCENARIO OK" : "SCENARIO FAILED");
            Console.Out.Flush();
            // A scenario that ends the game itself checks that the process ends on its own.
            if (args.Length > 1 && args[1] == "natural")
                return Failures == 0 ? 0 : 1;
            Environment.Exit(Failures == 0 ? 0 : 1);
            return 0;
        }

        public override void Draw(GameTime gameTime)
        {
            if (++frames > maxFrames)
            {
                Check(false, "scenario did not finish in " + maxFrames + " frames");
                Detach();
                TheGame.Exit();
                return;
            }
            if (wait > 0) { wait--; return; }
            if (steps.MoveNext()) wait = steps.Current;
            else
            {
                Detach();
                TheGame.Exit();
            }
        }

        public static void Attach()
        {
            device = SDL_JoystickAttachVirtual(1, 6, 15, 0);
            pad = SDL_JoystickOpen(device);
            // A trigger's axis runs from -32768 (released) to 32767 (pulled).
            Axis(LT, short.MinValue);
            Axis(RT, short.MinValue);
        }

        public static void Detach()
        {
            if (device < 0) return;
            SDL_JoystickClose(pad);
            SDL_JoystickDetachVirtual(device);
            device = -1;
        }

        public static void Button(int button, bool down) { SDL_JoystickSetVirtualButton(pad, button, (byte)(down ? 1 : 0)); }
        public static void Axis(int axis, short value) { SDL_JoystickSetVirtualAxis(pad, axis, value); }

        /// <summary>
        /// Presses and releases a button, each held for several frames so that the game's
        /// press-edge checks see it.
        /// </summary>
        public static IEnumerable<int> Tap(int button, int frames = 4)
        {
            Button(button, true);
            yield return frames;
            Button(button, false);
            yield return 4;
        }

        /// <summary>
        /// Pushes a stick axis and lets it go, each for several frames.
        /// </summary>
        public static IEnumerable<int> Push(int axis, short value, int frames = 4)
        {
            Axis(axis, value);
            yield return frames;
            Axis(axis, axis >= LT ? short.MinValue : (short)0);
            yield return 4;
        }

        /// <summary>
        /// Waits one frame at a time until the condition holds, checking it at most max frames.
        /// </summary>
        public static IEnumerable<int> Until(Func<bool> condition, int max, string what)
        {
            for (int i = 0; i < max && !condition(); i++)
                yield return 0;
            Check(condition(), "timed out waiting for " + what);
        }

        public static void Check(bool ok, string what)
        {
            if (!ok)
            {
                Failures++;
                Console.WriteLine("FAIL: " + what);
            }
        }

        /// <summary>
        /// Runs a scenario in a process of its own and returns its output; fails the test when
        /// the process fails or does not end in time.
        /// </summary>
        public static string Run(string scenario, string dataHome = null, bool natural = false)
        {
            ProcessStartInfo start = new ProcessStartInfo(Environment.ProcessPath);
            start.ArgumentList.Add("exec");
            start.ArgumentList.Add(typeof(GameScript).Assembly.Location);
            start.ArgumentList.Add(scenario);
            if (natural) start.ArgumentList.Add("natural");
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.Environment["XDG_DATA_HOME"] = dataHome ?? Path.Combine(Path.GetTempPath(), "dalnetix-" + Guid.NewGuid());
            using (Process p = Process.Start(start))
            {
                System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
                System.Threading.Tasks.Task<string> read = p.StandardOutput.ReadToEndAsync();
                bool ended = p.WaitForExit(240000);
                if (!ended) p.Kill(true);
                string output = read.Result;
                Xunit.Assert.True(ended, scenario + " did not end:\n" + output);
                Xunit.Assert.True(p.ExitCode == 0, scenario + " exit " + p.ExitCode + ":\n" + output + err.Result);
                return output;
            }
        }
    }
}
