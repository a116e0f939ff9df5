// Test helper: starts the game as README's start command does (the host, a fresh data folder, the server
// stand-in on a free port), feeds it host commands, and reads back what it stored.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

public sealed class GameRun : IDisposable
{
    static readonly object ServerLock = new object();
    static GameServer.Server server;
    static int serverPort;

    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public string ServerUrl = Server();
    /// <summary>Other settings for the host's environment (e.g. GAME_STREAMING_ASSETS: a folder of edited databases).</summary>
    public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

    static string Server()
    {
        lock (ServerLock)
        {
            if (server == null)
            {
                server = new GameServer.Server();
                serverPort = server.Start(0);
            }
            return "http://127.0.0.1:" + serverPort;
        }
    }

    /// <summary>Boots the game, runs the commands (one a line) and returns what the host printed.</summary>
    public string Run(string commands, params string[] hostArgs)
    {
        using var process = StartHost(hostArgs);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.WriteLine(commands);
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(180000)) { process.Kill(true); }
        return output + error.Result;
    }

    /// <summary>The host process on this data folder, as README's start command runs it.</summary>
    public Process StartHost(params string[] hostArgs)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "host.dll"));
        foreach (var arg in hostArgs) { start.ArgumentList.Add(arg); }
        start.Environment["GAME_DATA_DIR"] = DataDir;
        start.Environment["GAME_SERVER"] = ServerUrl;
        foreach (var setting in Settings) { start.Environment[setting.Key] = setting.Value; }
        return Process.Start(start);
    }

    /// <summary>Rows of a query on one of the game's database files (sqlite3 command), one line a row, columns joined by '|'.</summary>
    public string Sql(string fileName, string query)
    {
        string file = Directory.GetFiles(DataDir, fileName, SearchOption.AllDirectories).Single();
        var start = new ProcessStartInfo("sqlite3") { RedirectStandardOutput = true };
        start.ArgumentList.Add(file);
        start.ArgumentList.Add(query);
        using var process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd().Trim();
        process.WaitForExit();
        return output;
    }

    /// <summary>
    /// A save past the first run, the opening and the tutorial (the input of the jobs that start at the map):
    /// boots once to make the save, then sets the flags the title's start checks.
    /// </summary>
    public void PlayedSave()
    {
        Run("wait 1");
        Sql("EnglishRPGPref.bytes", "insert or replace into IntPref(key, value) values ('GameFlagDaoneedTutorial', 0), "
            + "('GameFlagDaodoneOpening', 1), ('PRE_KEY_DONE_SLIDESHOW', 1), ('PRE_KEY_DONE_LEVELSETTING', 1)");
    }

    public void Dispose()
    {
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}

/// <summary>
/// A host process fed one batch of commands at a time, for input that depends on what the game showed
/// (answer positions are random). Each batch ends at the echo of a closing "wait 0".
/// </summary>
sealed class HostSession : IDisposable
{
    readonly Process process;

    public HostSession(GameRun game, params string[] hostArgs)
    {
        process = game.StartHost(hostArgs);
        process.ErrorDataReceived += (s, e) => { };
        process.BeginErrorReadLine();
    }

    public string Run(string commands)
    {
        process.StandardInput.WriteLine(commands + "\nwait 0");
        var output = new System.Text.StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "> wait 0") { output.AppendLine(line); }
        return output.ToString().Replace("\r", "");
    }

    public void Dispose()
    {
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(60000)) { process.Kill(true); }
        process.Dispose();
    }
}

/// <summary>A server in front of the server stand-in: it passes every request on and may change a reply.</summary>
sealed class ProxyServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly HttpClient client = new HttpClient();
    readonly string forward;
    readonly Func<string, byte[], byte[]> answer;
    public readonly string Url;

    /// <summary>answer(path, reply of the stand-in) gives the reply sent back.</summary>
    public ProxyServer(string forward, Func<string, byte[], byte[]> answer)
    {
        this.forward = forward;
        this.answer = answer;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Loop);
    }

    async Task Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
            var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), forward + context.Request.Url.PathAndQuery);
            if (context.Request.HasEntityBody)
            {
                using var copy = new MemoryStream();
                await context.Request.InputStream.CopyToAsync(copy);
                request.Content = new ByteArrayContent(copy.ToArray());
                request.Content.Headers.TryAddWithoutValidation("Content-Type", context.Request.ContentType);
            }
            var reply = await client.SendAsync(request);
            byte[] body = answer(context.Request.Url.AbsolutePath, await reply.Content.ReadAsByteArrayAsync());
            context.Response.StatusCode = (int)reply.StatusCode;
            context.Response.ContentLength64 = body.Length;
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
        client.Dispose();
    }
}
