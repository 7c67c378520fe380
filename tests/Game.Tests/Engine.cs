/*
 * Every test runs against one shared, static engine, so test parallelization is turned off for the
 * assembly. EngineTest resets that engine in its constructor, points the data folders at the
 * repository's Assets and a fresh temp folder, and records each log message in Log. Tests then
 * load the Boot scene, step frames with Run or RunUntil, and assert on the log lines. Repo finds
 * the repository root and lazily starts one update server whose serverInfo.txt the constructor
 * points the config at.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts from an empty engine and can run frames and read the log.</summary>
    public abstract class EngineTest : System.IDisposable
    {
        /// <summary>
        /// Holds entries as "Type: message", for example "Log: ..." or "Error: ..."; every read and
        /// write locks the list itself.
        /// </summary>
        protected readonly List<string> Log = new List<string>();

        /// <summary>
        /// Static state from an earlier test is cleared before anything is loaded. Auto reconnect
        /// is switched off before CloseAll, and ProcessMsg runs once after it. The partial-update
        /// version and flag are zeroed.
        /// </summary>
        protected EngineTest()
        {
            EngineLoop.Reset();
            SYSALIN.NRes.Dispose();
            Aio.Server.I.AutoReconnect = false;
            Aio.Server.I.CloseAll();
            Aio.Server.I.ProcessMsg();
            SYSALIN.GEventM.Dispose();
            SYSALIN.NUpdate._verPart = 0;
            SYSALIN.NUpdate._isStartUpdatePart = false;
            RENNOTIA.NConfig.ServerUrl = Repo.Update.Url + "serverInfo.txt";
            Application.dataPath = Repo.Assets;
            // A new persistent folder per test, so a file one test writes there cannot shadow data
            // in another.
            Application.persistentDataPath = Files.NewDir();
            // Removed again in Dispose; subclasses that override Dispose must call base.Dispose.
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string msg, string stack, LogType type) { lock (Log) Log.Add(type + ": " + msg); }

        public virtual void Dispose() { Application.logMessageReceived -= OnLog; }

        /// <summary>
        /// Matches a whole entry exactly, not a substring.
        /// </summary>
        protected bool Has(string line) { lock (Log) return Log.Contains(line); }

        /// <summary>The start has run through all its stages and the game data.</summary>
        protected bool Booted() { return Has("Log: [NApp] XData0.Init 完成"); }

        /// <summary>Loads the boot scene and runs until the line is logged.</summary>
        protected void BootUntil(string line)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
            // Fails the test if the line is not logged within RunUntil's default of 10 seconds.
            Assert.True(RunUntil(() => Has(line)));
        }

        protected static void Run(float seconds, float dt = 0.1f)
        {
            // The 1e-4 margin keeps float rounding from adding a step: Run(0.5f) steps five times
            // even if t has summed to 0.49999 after five steps.
            for (float t = 0; t < seconds - 1e-4f; t += dt) EngineLoop.Step(dt);
        }

        /// <summary>
        /// The timeout is real wall-clock time, not simulated time. Each pass steps one frame of dt
        /// and sleeps 1 ms, which gives other threads time to run. Returns true at once if done is
        /// already true.
        /// </summary>
        protected static bool RunUntil(System.Func<bool> done, float maxSeconds = 10f, float dt = 0.05f)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > maxSeconds) return false;
                EngineLoop.Step(dt);
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }
    }
}

namespace Game.Tests
{
    static class Repo
    {
        /// <summary>The repository's root folder (the one holding Game.sln).</summary>
        public static string Root
        {
            get
            {
                // Walks up the parent folders from the test binaries until one holds Game.sln.
                var d = System.AppContext.BaseDirectory;
                while (!System.IO.File.Exists(System.IO.Path.Combine(d, "Game.sln"))) d = System.IO.Path.GetDirectoryName(d);
                return d;
            }
        }

        public static string Assets { get { return Root + "/Assets"; } }

        /// <summary>
        /// Created on first use and then shared by every test in the run.
        /// </summary>
        static GameServerStandIn.UpdateServer s_Update;

        /// <summary>An update server whose version is the packaged one, so the update check ends at once.</summary>
        public static GameServerStandIn.UpdateServer Update
        {
            get
            {
                if (s_Update == null)
                {
                    var d = Files.NewDir();
                    s_Update = new GameServerStandIn.UpdateServer(0, d);
                    // The ver line copies the packaged verID.txt, and the url line points at res/
                    // on this same server.
                    Files.Write(d + "/serverInfo.txt", "ver=" + System.IO.File.ReadAllText(Assets + "/StreamingAssets/verID.txt") + "\nurl=" + s_Update.Url + "res/\n");
                }
                return s_Update;
            }
        }
    }
}
