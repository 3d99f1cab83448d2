/*
 * Runs the hall client as a separate process, started with dotnet start.dll, on a temporary copy
 * of install/ whose config points at a StandInServer on a free loopback port range. Tests send
 * terminal commands through standard input and read screen lines from standard output, while
 * standard error is kept as a log for failure messages. WaitFor and Never share a mark so each
 * wait sees only output that came after the last match. A second run can join another run's
 * server, and only the run that created the server stops it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the hall as a user has it: the stand-in server on its own loopback ports, a copy of
/// install/ pointing at them, and the start program driven through its terminal commands.
/// </summary>
public sealed class HallRun : IDisposable
{
    /// <summary>
    /// Found by walking up from the build directory to the folder that holds Hall.slnx; install/ is
    /// copied from there.
    /// </summary>
    public static readonly string Root = FindRoot();
    public readonly StandInServer Server;
    public readonly string Install;
    readonly Process client;
    /// <summary>
    /// False for a run that joined another's server, so disposing it leaves that server running;
    /// with using, the later run is disposed first.
    /// </summary>
    readonly bool ownsServer;
    readonly List<string> output = new List<string>();
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Index into output where the next WaitFor starts scanning; it only grows.
    /// </summary>
    int mark;

    public HallRun(Action<Data> data = null, Action<string> install = null)
    {
        int portBase = FreePortBase();
        Server = new StandInServer(Path.Combine(AppContext.BaseDirectory, "data.json"), portBase);
        // The data hook runs before Start, so seeded accounts, rooms and serials are in place
        // before any client connects.
        data?.Invoke(Server.Data);
        Server.Start();
        ownsServer = true;
        Install = Prepare(install);
        client = Launch(Install);
    }

    /// <summary>A second client, on its own install copy, against the server of another run.</summary>
    public HallRun(HallRun other, Action<string> install = null)
    {
        Server = other.Server;
        Install = Prepare(install);
        client = Launch(Install);
    }

    string Prepare(Action<string> install)
    {
        string dir = Path.Combine(Path.GetTempPath(), "hall-" + Guid.NewGuid().ToString("N"));
        CopyDirectory(Path.Combine(Root, "install"), dir);
        foreach (string file in new[] { "Config/server.xml", "area.xml" })
        {
            string path = Path.Combine(dir, file);
            // Each whole-word port 71dd in the two config files becomes PortBase + dd; for example
            // 7105 with base 34500 becomes 34505.
            File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), @"\b71(\d\d)\b", m => (Server.PortBase + int.Parse(m.Groups[1].Value)).ToString()));
        }
        File.WriteAllText(Path.Combine(dir, "websitenew.xml"), Server.WebsiteConfig());
        // The install hook runs after the port rewrite and after websitenew.xml is written, so it
        // can change any file in the copy.
        install?.Invoke(dir);
        return dir;
    }

    Process Launch(string dir)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "start.dll") + "\" \"" + dir + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        //the launch scripts of the install copy run the built stand-in of stubs/Launched
        start.Environment["HALL_LAUNCHED"] = Path.Combine(AppContext.BaseDirectory, "Launched.dll");
        Process process = Process.Start(start);
        // stdout lines are the screen and stderr lines are the log; both are added from the
        // process's reader threads, so every read of them takes the same lock.
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        // This is the first command each client gets, ahead of any test command.
        process.StandardInput.WriteLine("watch Obj_NoteMsg/Lbl_Msg");
        return process;
    }

    public void Do(string command)
    {
        client.StandardInput.WriteLine(command);
        client.StandardInput.Flush();
    }

    /// <summary>Shows the screen until a line matches; later waits look only at what came after it.</summary>
    public string WaitFor(string text, double seconds = 20)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            // A fresh show is requested every 150 ms until the process exits, so the screen keeps
            // being printed until the text turns up.
            if (!client.HasExited) Do("show");
            Thread.Sleep(150);
            lock (output)
            {
                for (int i = mark; i < output.Count; i++)
                {
                    if (output[i].Contains(text))
                    {
                        // The mark jumps to the end of output, not to just past the match, so any
                        // other lines already received are skipped by later waits.
                        mark = output.Count;
                        return output[i];
                    }
                }
            }
        }
        // On timeout the last screen and log are put into the failure message.
        throw new Xunit.Sdk.XunitException("not seen in " + seconds + " s: " + text + "\n--- last screen ---\n" + LastScreen() + "\n--- log ---\n" + Log);
    }

    /// <summary>True when no line matches for the given time.</summary>
    public bool Never(string text, double seconds)
    {
        Do("wait 0.3");     //what was clicked before takes effect over the next frames
        // A match counts as failure, and as with WaitFor it moves the mark past what was seen.
        try { WaitFor(text, seconds); return false; }
        catch (Xunit.Sdk.XunitException) { return true; }
    }

    public string LastScreen()
    {
        // Only the last 120 lines are kept, so asserts on it see recent screens only.
        lock (output) return string.Join("\n", output.Skip(Math.Max(0, output.Count - 120)));
    }

    public string Log
    {
        get { lock (log) return string.Join("\n", log.Skip(Math.Max(0, log.Count - 60))); }
    }

    public string Output
    {
        get { lock (output) return string.Join("\n", output); }
    }

    /// <summary>Waits until a file of the install copy holds the text.</summary>
    public string WaitForFile(string file, string text, double seconds = 10)
    {
        string path = Path.Combine(Install, file);
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            // A missing file is treated as empty and polled again every 100 ms.
            string content = File.Exists(path) ? File.ReadAllText(path) : "";
            if (content.Contains(text)) return content;
            Thread.Sleep(100);
        }
        throw new Xunit.Sdk.XunitException(file + " never held: " + text + "\n--- log ---\n" + Log);
    }

    public bool Exited(double seconds)
    {
        // Waits the given time in milliseconds and reports whether the process has ended.
        return client.WaitForExit((int)(seconds * 1000));
    }

    /// <summary>The login screen is up and the B server answered (a second after it shows).</summary>
    public void Ready()
    {
        WaitFor("Input_LoginName");
        // The one-second wait gives the login screen time to get its answer from the B server
        // before credentials are typed.
        Do("wait 1");
    }

    public void Login(string name, string password = "abc12345")
    {
        Ready();
        Do("type Input_LoginName " + name);
        Do("type Input_Pass " + password);
        Do("click UIBtn_Login");
    }

    public void Dispose()
    {
        // Kills the whole process tree, launched games included, and ignores a process that is
        // already gone.
        try { if (!client.HasExited) client.Kill(true); } catch (Exception) { }
        if (ownsServer) Server.Stop();
        // The install copy is deleted only after the client is killed, and a failed delete is
        // ignored.
        try { Directory.Delete(Install, true); } catch (Exception) { }
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Hall.slnx"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static void CopyDirectory(string from, string to)
    {
        // Paths are mapped by replacing the source prefix with the target, and every folder is
        // created before files are copied into it.
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dir.Replace(from, to));
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            if (Path.GetFileName(file) != "PlayerPrefs.txt") File.Copy(file, file.Replace(from, to));     //a run at this machine's start leaves its prefs
    }

    static int FreePortBase()
    {
        Random random = new Random();
        while (true)
        {
            // The base is a multiple of 100 between 20000 and 59900.
            int portBase = random.Next(200, 600) * 100;
            try
            {
                // All 20 ports from the base are opened and closed once; any port in use throws
                // and a new base is drawn.
                foreach (int port in Enumerable.Range(portBase, 20))
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, port);
                    probe.Start();
                    probe.Stop();
                }
                return portBase;
            }
            catch (SocketException)
            {
            }
        }
    }
}
