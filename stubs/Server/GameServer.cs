// Stand-in for the game's server, plain: it listens on 127.0.0.1 at the port it is given and keeps the players
// in memory. updateuser.php keeps the posted player by id; gettopusers.php answers the players with the highest
// scores, best first; getrelativetopusers.php the players ranked around the posting one; <mode>/puzzle<N>.jpg
// and .gif answer a blank placeholder picture (the art is missing). Paths may come with doubled slashes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace Server
{
    public class GameServer : IDisposable
    {
        public const int TopCount = 50;
        public const int AroundCount = 5;

        private static readonly byte[] BlankJpg = Convert.FromBase64String(
            "/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAACv/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8Afw//2Q==");
        private static readonly byte[] BlankGif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs=");
        private static readonly string[] Kept = { "id", "name", "score", "league", "leagueScore", "num_keys", "num_puzzles", "icon", "rank", "version" };

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Dictionary<string, string>> _players = new Dictionary<string, Dictionary<string, string>>();

        public GameServer(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Task.Run(Listen);
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (new GameServer(port))
            {
                Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/ (Enter stops it)");
                Console.ReadLine();
            }
        }

        /// <summary>The kept fields of a player, or null.</summary>
        public Dictionary<string, string> Player(string id)
        {
            lock (_players)
                return _players.TryGetValue(id, out var player) ? new Dictionary<string, string>(player) : null;
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = string.Join("/", context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            var picture = Regex.Match(path, @"^\w+/puzzle\d+\.(jpg|gif)$");

            if (picture.Success)
                Reply(context, 200, "image/" + (picture.Groups[1].Value == "gif" ? "gif" : "jpeg"), picture.Groups[1].Value == "gif" ? BlankGif : BlankJpg);
            else if (path == "updateuser.php")
            {
                lock (_players)
                    _players[form["id"] ?? string.Empty] = Kept.ToDictionary(k => k, k => form[k] ?? string.Empty);
                Reply(context, 200, "text/plain", Encoding.UTF8.GetBytes("OK"));
            }
            else if (path == "gettopusers.php")
                ReplyPlayers(context, ranking => ranking.Take(TopCount));
            else if (path == "getrelativetopusers.php")
                ReplyPlayers(context, ranking =>
                {
                    int at = ranking.FindIndex(p => p["id"] == form["id"]);
                    return at < 0 ? ranking.Take(0) : ranking.Skip(Math.Max(0, at - AroundCount)).Take(at - Math.Max(0, at - AroundCount) + AroundCount + 1);
                });
            else
                Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
        }

        private void ReplyPlayers(HttpListenerContext context, Func<List<Dictionary<string, string>>, IEnumerable<Dictionary<string, string>>> choose)
        {
            List<Dictionary<string, string>> ranking;
            lock (_players)
                ranking = _players.Values.OrderByDescending(p => int.TryParse(p["score"], out int s) ? s : 0).ToList();
            var json = JsonSerializer.Serialize(choose(ranking).Select(p => new
            {
                id = p["id"],
                name = p["name"],
                score = int.TryParse(p["score"], out int s) ? s : 0,
                icon = p["icon"],
                rank = p["rank"]
            }));
            Reply(context, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        private static void Reply(HttpListenerContext context, int status, string type, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            if (_listener.IsListening)
                _listener.Close();
        }
    }
}
