/*
 * Drives the whole game, through its entry point, from a list of script items: strings are fed as
 * input lines, and Actions run between them to set up or inspect state. Console input and output
 * are swapped around each run and put back afterwards. Each test instance gets its own storage
 * folder and starts and ends with the shared static state reset. Test parallelism is disabled
 * because the console and these statics are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Movipas.Tests
{
    /// <summary>
    /// Runs the game as Program.Main does, on scripted input: a string is an input command, an
    /// Action runs when the game reads that far. Puts back the static state a test changed.
    /// </summary>
    public abstract class GameRun : IDisposable
    {
        /// <summary>
        /// A fresh temp folder per test instance; the constructor points XNA_STORAGE at it so saved
        /// data goes there, and Dispose deletes it.
        /// </summary>
        protected readonly string StorageFolder = Path.Combine(Path.GetTempPath(), "movipas-" + Guid.NewGuid());

        protected GameRun()
        {
            StandIn.Reset();
            Environment.SetEnvironmentVariable("XNA_STORAGE", StorageFolder);
            Util.ShowError = false;
            Util.GameLevel = 0;
        }

        public void Dispose()
        {
            StandIn.Reset();
            Util.ShowError = false;
            Util.GameLevel = 0;
            if (Directory.Exists(StorageFolder))
            {
                Directory.Delete(StorageFolder, true);
            }
        }

        /// <summary>
        /// The commands that bring the game from its start to the title menu.
        /// </summary>
        protected static readonly object[] ToMenu = { "wait 40", "Start", "wait 70", "Start", "wait 3" };

        protected static string Run(params object[] script)
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter written = new StringWriter();
            // Flattens nested object[] items one level, so a command list such as ToMenu can sit
            // inside a script next to single commands.
            Console.SetIn(new ScriptReader(script.SelectMany(item => item as object[] ?? new[] { item })));
            Console.SetOut(written);
            try
            {
                // Runs the game as Program.Main with no arguments; an exception thrown by the game
                // arrives wrapped in a TargetInvocationException.
                typeof(Game1).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return written.ToString();
        }

        /// <summary>
        /// The last line that starts with the prefix.
        /// </summary>
        protected static string Last(string output, string prefix)
        {
            return output.Split('\n').Last(line => line.StartsWith(prefix));
        }

        /// <summary>
        /// The live list of the device's draw calls, so its contents depend on when it is read;
        /// tests read it inside an Action to see a given frame.
        /// </summary>
        protected static List<DrawCall> Drawn
        {
            get { return Util.Graphics.GraphicsDevice.DrawRecord; }
        }

        protected static T Scene<T>()
        {
            return Util.SceneController.Game1.Components.OfType<T>().Single();
        }

        protected static object Field(object target, string name)
        {
            // GetField gives null for a name that does not match a non-public instance field of
            // the target's runtime type, so a wrong name throws NullReferenceException.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        protected static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        private class ScriptReader : TextReader
        {
            private readonly IEnumerator<object> items;
            public ScriptReader(IEnumerable<object> items) { this.items = items.GetEnumerator(); }
            /// <summary>
            /// Runs every Action up to the next string and returns that string. When the script is
            /// used up it returns null, the usual end-of-input result of a TextReader.
            /// </summary>
            public override string ReadLine()
            {
                while (items.MoveNext())
                {
                    if (items.Current is Action action)
                    {
                        action();
                        continue;
                    }
                    return (string)items.Current;
                }
                return null;
            }
        }
    }
}
