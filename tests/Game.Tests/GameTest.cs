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
        protected string DataPath = Directory.CreateTempSubdirectory("fanquiz-test").FullName;
        protected Server.GameServer GameServer;
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:" + FreePort());
            Console.SetOut(_output);
        }

        /// <summary>A free port of this machine: where nothing listens, the game's requests fail at once.</summary>
        protected static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts the game and makes the profile (Ann unless named, profileIcon3), which opens the lobby.</summary>
        protected string StartInLobby(string name = "Ann")
        {
            return Start() + Run("ScreenChooseName.PlayerNameField = " + name, "ScreenChooseName.OnConfirm", "ScreenChooseAvatar.ChooseProfileIcon profileIcon3");
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>Starts the game server stand-in in-process on a free port, and points the game at it.</summary>
        protected void StartServer()
        {
            int port = FreePort();
            GameServer = new Server.GameServer(port);
            Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:" + port);
        }

        /// <summary>Quits, and moves on to a fresh data folder: another player's device.</summary>
        protected void NewDevice()
        {
            Host.Quit();
            Directory.Delete(DataPath, true);
            DataPath = Directory.CreateTempSubdirectory("fanquiz-test").FullName;
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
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

        /// <summary>Runs the action, and returns what it printed.</summary>
        protected string Printed(Action action)
        {
            int from = _output.GetStringBuilder().Length;
            action();
            return _output.ToString().Substring(from);
        }

        public virtual void Dispose()
        {
            Host.Quit();
            GameServer?.Dispose();
            Console.SetOut(_console);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
            Environment.SetEnvironmentVariable("WWW_BASE_URL", null);
            Directory.Delete(DataPath, true);
        }
    }
}
