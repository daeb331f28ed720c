// Stand-in for the game's server: the player records and the ranking that NetManager talks to.
// A small HTTP program on 127.0.0.1 that keeps the players it is sent in memory.
//   POST /login   form uuid, name, portrait, title, clear_level: adds or updates the player
//   POST /update  form uuid and any of name, portrait, title, clear_level: updates those fields
//   GET  /rank?uuid=U  JSON array of uuid, rank, clear_level, name, title, portrait: the best
//                      floors first (ties in order of arrival), rank from 1; the first Top rows,
//                      and U's own row when it falls below them.
// Start: dotnet run --project stubs/GameServer -- [port, default 8700]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer
{
    public const int Top = 10;

    private class Player
    {
        public string uuid;
        public string name = "";
        public string portrait = "";
        public int title;
        public int clear_level;
    }

    private readonly List<Player> _players = new List<Player>();
    private HttpListener _listener;
    private Thread _thread;

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8700;
        GameServer server = new GameServer();
        server.Start(port);
        Console.WriteLine("Game server listening on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(int port)
    {
        _listener = new HttpListener();
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        _thread = new Thread(Run) { IsBackground = true };
        _thread.Start();
    }

    public void Stop()
    {
        _listener.Close();
        _thread.Join();
    }

    private void Run()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            Handle(context);
        }
    }

    private void Handle(HttpListenerContext context)
    {
        int status = 200;
        string type = "text/plain";
        string body;
        try
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (path == "login" || path == "update")
            {
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                OnUpdate(HttpUtility.ParseQueryString(text));
                body = "ok";
            }
            else if (path == "rank")
            {
                body = GetRank(context.Request.QueryString["uuid"]);
                type = "application/json";
            }
            else
            {
                status = 404;
                body = "not found";
            }
        }
        catch (Exception e)
        {
            status = 400;
            body = e.Message;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private void OnUpdate(NameValueCollection form)
    {
        string uuid = form["uuid"];
        if (string.IsNullOrEmpty(uuid))
        {
            throw new ArgumentException("uuid missing");
        }
        Player player = _players.Find(p => p.uuid == uuid);
        if (player == null)
        {
            player = new Player { uuid = uuid };
            _players.Add(player);
        }
        player.name = form["name"] ?? player.name;
        player.portrait = form["portrait"] ?? player.portrait;
        player.title = form["title"] != null ? int.Parse(form["title"]) : player.title;
        player.clear_level = form["clear_level"] != null ? int.Parse(form["clear_level"]) : player.clear_level;
    }

    private string GetRank(string uuid)
    {
        var rows = _players.OrderByDescending(p => p.clear_level)
            .Select((p, i) => new { p.uuid, rank = i + 1, p.clear_level, p.name, p.title, p.portrait })
            .Where(r => r.rank <= Top || r.uuid == uuid);
        return JsonSerializer.Serialize(rows);
    }
}
