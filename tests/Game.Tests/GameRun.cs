// Test helper: starts the game as README's start command does (the host, a fresh data folder, the server and
// Photon relay stand-ins on free ports), feeds it host commands, and reads back what it stored.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

public sealed class GameRun : IDisposable
{
    static readonly object ServerLock = new object();
    static GameServer.Server server;
    static int serverPort;
    static PhotonRelay.Relay relay;
    static int relayPort;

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
                relay = new PhotonRelay.Relay();
                relayPort = relay.Start(0);
            }
            return "http://127.0.0.1:" + serverPort;
        }
    }

    ProcessStartInfo HostStart(string[] hostArgs)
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
        start.Environment["PHOTON_RELAY"] = "127.0.0.1:" + relayPort;
        foreach (var setting in Settings) { start.Environment[setting.Key] = setting.Value; }
        return start;
    }

    /// <summary>Boots the game, runs the commands (one a line) and returns what the host printed.</summary>
    public string Run(string commands, params string[] hostArgs)
    {
        using var process = Process.Start(HostStart(hostArgs));
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.WriteLine(commands);
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(180000)) { process.Kill(true); }
        return output + error.Result;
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
    /// boots once to make the save, then sets the flags the title's start checks, and the first province's story
    /// (9100) as read.
    /// </summary>
    public void PlayedSave()
    {
        Run("wait 1");
        Sql("EnglishRPGPref.bytes", "insert or replace into IntPref(key, value) values ('GameFlagDaoneedTutorial', 0), "
            + "('GameFlagDaodoneOpening', 1), ('PRE_KEY_DONE_SLIDESHOW', 1), ('PRE_KEY_DONE_LEVELSETTING', 1), ('Story9100', 1)");
    }

    /// <summary>Boots the game in a host process that is fed step by step (GameProcess.Send), e.g. two players at once.</summary>
    public GameProcess Start(params string[] hostArgs)
    {
        return new GameProcess(Process.Start(HostStart(hostArgs)));
    }

    public void Dispose()
    {
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}

/// <summary>A running host: Send runs commands and returns what they printed; Quit ends it.</summary>
public sealed class GameProcess : IDisposable
{
    const string Marker = "> wait 0\n";
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    int read;

    public GameProcess(Process process)
    {
        this.process = process;
        process.OutputDataReceived += (sender, e) => Add(e.Data);
        process.ErrorDataReceived += (sender, e) => Add(e.Data);
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    void Add(string line)
    {
        if (line == null) { return; }
        lock (output)
        {
            output.Append(line).Append('\n');
            Monitor.PulseAll(output);
        }
    }

    /// <summary>Runs the commands (one a line) and waits until the host has run them all (the echo of a closing "wait 0").</summary>
    public string Send(string commands)
    {
        process.StandardInput.WriteLine(commands);
        process.StandardInput.WriteLine("wait 0");
        lock (output)
        {
            int end;
            while ((end = output.ToString().IndexOf(Marker, read, StringComparison.Ordinal)) < 0)
            {
                if (!Monitor.Wait(output, 300000)) { throw new TimeoutException("host did not finish: " + commands); }
            }
            string text = output.ToString(read, end - read);
            read = end + Marker.Length;
            return text;
        }
    }

    /// <summary>Runs commands in several hosts at the same time (players acting together); returns each one's output.</summary>
    public static string[] Together(params (GameProcess Host, string Commands)[] steps)
    {
        return Task.WhenAll(steps.Select(s => Task.Run(() => s.Host.Send(s.Commands)))).Result;
    }

    /// <summary>Ends the host and returns what it printed since the last Send.</summary>
    public string Quit()
    {
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        if (!process.WaitForExit(180000)) { process.Kill(true); }
        process.WaitForExit();
        lock (output) { return output.ToString(read, output.Length - read); }
    }

    public void Dispose()
    {
        if (!process.HasExited) { process.Kill(true); }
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
