using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game through the start's own scene in a fresh data folder and drives it with typed commands,
    /// as a player would; what the game prints is read back.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Directory.CreateTempSubdirectory("fanquiz-test").FullName;
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            Console.SetOut(_output);
        }

        /// <summary>Starts the game on the data folder, and returns what it printed.</summary>
        protected string Start()
        {
            return Printed(Program.LoadMainScene);
        }

        /// <summary>Runs the commands, and returns what they printed.</summary>
        protected string Run(params string[] commands)
        {
            return Printed(() => Array.ForEach(commands, Host.Execute));
        }

        protected string Show()
        {
            return Run("show");
        }

        private string Printed(Action action)
        {
            int from = _output.GetStringBuilder().Length;
            action();
            return _output.ToString().Substring(from);
        }

        public virtual void Dispose()
        {
            Host.Quit();
            Console.SetOut(_console);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
            Directory.Delete(DataPath, true);
        }
    }
}
