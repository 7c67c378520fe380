/*
 * Runs the start-up update flow against a local HTTP update server. Serve publishes serverInfo.txt
 * with the version and the resource and package URLs, and points NConfig.ServerUrl at it. Publish
 * lays out a version folder with its packed file list. Each update test then loads the Boot scene
 * and follows the windows the flow opens. The tests cover an unchanged version, a new major
 * version, a minor update with its download and restart, an unreachable server and the
 * full-package part update, plus UI_Bar0 and CsVer. Dispose stops the server.
 */
using System.IO;
using System.Linq;
using GameServerStandIn;
using Origami;
using RENNOTIA;
using SYSALIN;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class UpdateTests : EngineTest
    {
        readonly string _www = Files.NewDir();
        UpdateServer _server;

        public override void Dispose()
        {
            _server?.Stop();
            base.Dispose();
        }

        void Serve(string ver)
        {
            // Port 0 lets the system choose a free port, and Url then carries the real one. That
            // is why the info file and ServerUrl are written after the server starts.
            _server = new UpdateServer(0, _www);
            Files.Write(_www + "/serverInfo.txt", "ver=" + ver + "\nurl=" + _server.Url + "res/\napk=" + _server.Url + "game.apk\n");
            NConfig.ServerUrl = _server.Url + "serverInfo.txt";
        }

        /// <summary>Puts a file into a version folder and lists it in that version's zlib-packed verData.bytes.</summary>
        void Publish(string ver, params (string path, byte[] data)[] files)
        {
            // Each list line is path|byte length|MD5 of the contents. The lines are joined by
            // newlines and zlib-packed.
            var lines = files.Select(f => f.path + "|" + f.data.Length + "|" + SYSALIN.Tool.ZEncrypt.MD5(f.data));
            foreach (var f in files) Files.Write(_www + "/res/" + ver + "/" + f.path, f.data);
            Files.Write(_www + "/res/" + ver + "/verData.bytes", Files.Zlib(string.Join("\n", lines)));
        }

        [Fact]
        public void The_same_version_ends_the_update_stage()
        {
            Serve("1.0.0");
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(Booted));
            // An equal version never opens the update check window and keeps the installed
            // version.
            Assert.Null(NWUpdateCheck.I);
            Assert.Equal("1.0.0", NConfig._ver._ver);
        }

        [Fact]
        public void A_new_major_version_shows_the_tip_whose_OK_opens_the_new_package()
        {
            Serve("2.0.0");
            SceneManager.LoadScene("Boot");
            // A major version change offers only the package download. The tip has no close
            // button, OK opens the apk URL, and boot never finishes.
            Assert.True(RunUntil(() => NWConfirm_Tip.I != null && NWConfirm_Tip.I._g.activeSelf));
            Assert.Equal("发现新版本，请下载安装新的安装包", NWConfirm_Tip.I._lblTip.Text);
            Assert.False(NWConfirm_Tip.I._btnClose.Active);
            EventSystem.Click(NWConfirm_Tip.I._btnCheck._g);
            Assert.Contains("Log: Application.OpenURL: " + _server.Url + "game.apk", Log);
            Run(0.5f);
            Assert.False(Booted());
        }

        [Fact]
        public void A_newer_minor_version_shows_its_size_and_OK_downloads_the_changed_files_and_restarts()
        {
            Serve("1.0.1");
            // 1572864 bytes is 1.5 × 1048576. With the five-byte verID.txt added, the total still
            // shows as 1.50 MB.
            var jpg = Enumerable.Repeat((byte)7, 1572864).ToArray();
            Publish("1.0.1", ("verID.txt", Files.Utf8("1.0.1")), ("Img/Bg/LoginBg.jpg", jpg),
                ("txt/public.bytes", File.ReadAllBytes(Repo.Assets + "/StreamingAssets/txt/public.bytes")));
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(() => NWUpdateSelect.I != null));
            // Three files are published but two are counted, because the published public.bytes is
            // the file already shipped in StreamingAssets.
            Assert.Equal(2, NUpdate._updateNormal._nT);
            Assert.Equal("1.50 MB", NWUpdateSelect.I._lblSize.Text);
            // Without reachability, OK only shows the network toast and no download window opens.
            // OK again, once the network is reachable, starts the download.
            Application.internetReachability = NetworkReachability.NotReachable;
            EventSystem.Click(NWUpdateSelect.I._btnOK._g);
            Assert.True(RunUntil(() => NWMsg_Mini.I != null));
            Assert.Equal("网络连接失败，请检查网络后重试", NWMsg_Mini.I._lblTip.Text);
            Assert.Null(NWUpdateStart.I);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EventSystem.Click(NWUpdateSelect.I._btnOK._g);
            Assert.True(RunUntil(() => NWUpdateStart.I != null));
            var w = NWUpdateStart.I;
            // Both files download, the bar reaches 1, and the app restarts and boots at 1.0.1.
            // Changed files land in persistentDataPath, the unchanged public.bytes is not written
            // there, and the download folder is removed.
            Assert.True(RunUntil(() => w._lblNumDes.Text == "2/2"));
            Assert.True(RunUntil(() => Log.Contains("Log: [NApp] 重新启动")));
            Assert.Equal(1f, w._barP.Value);
            Assert.True(RunUntil(Booted));
            Assert.Equal("1.0.1", File.ReadAllText(Application.persistentDataPath + "/verID.txt"));
            Assert.Equal(jpg, File.ReadAllBytes(Application.persistentDataPath + "/Img/Bg/LoginBg.jpg"));
            Assert.False(File.Exists(Application.persistentDataPath + "/txt/public.bytes"));
            Assert.False(Directory.Exists(NUpdate.GetDownloadDir()));
            Assert.Equal("1.0.1", NConfig._ver._ver);
        }

        [Fact]
        public void No_network_shows_the_retry_tip_until_the_server_answers()
        {
            // Nothing answers on port 1 of the loopback, so the request fails and the retry tip
            // stays up. Once Serve is running, its OK retries and boot completes.
            NConfig.ServerUrl = "http://127.0.0.1:1/serverInfo.txt";
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(() => NWConfirm_Tip.I != null && NWConfirm_Tip.I._g.activeSelf));
            Assert.Equal("网络连接失败，请检查网络后重试", NWConfirm_Tip.I._lblTip.Text);
            Serve("1.0.0");
            EventSystem.Click(NWConfirm_Tip.I._btnCheck._g);
            Assert.True(RunUntil(Booted));
        }

        [Fact]
        public void UI_Bar0_animates_its_value_with_PlayTo()
        {
            var g = new GameObject("bar", typeof(RectTransform), typeof(OSlider));
            var bar = new UI_Bar0(g);
            var seen = new System.Collections.Generic.List<float>();
            bar.OnValueChange.Add(seen.Add);
            bool done = false;
            // PlayTo moves the value to 0.8 over 1 s and raises OnValueChange along the way.
            // Midway the value lies between 0.3 and 0.8, and by 1.1 s it is 0.8 and the done
            // callback has run.
            bar.PlayTo(0.8f, 1f, () => done = true);
            Run(0.5f);
            Assert.InRange(bar.Value, 0.3f, 0.8f);
            Run(0.6f);
            Assert.True(done);
            Assert.Equal(0.8f, bar.Value, 3);
            Assert.True(seen.Count > 2);
        }

        [Fact]
        public void With_verPart_2_the_part_restart_downloads_the_full_package_and_writes_minus_1()
        {
            Serve("1.0.0");
            Publish("1.0.0", ("Img/Bg/LoginBg.jpg", Files.Utf8("full")));
            // With verPart 2, the part update fetches the whole 1.0.0 package.
            Files.Write(Application.persistentDataPath + "/verPart.txt", "2");
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(Booted));
            // Clearing the log under its lock leaves only what follows the first boot, so the
            // count sees the two restarts of the part update.
            lock (Log) Log.Clear();
            NUpdate.GoToUpdatePart();
            Assert.True(RunUntil(() => NWUpdateSelect.I != null));
            EventSystem.Click(NWUpdateSelect.I._btnOK._g);
            Assert.True(RunUntil(Booted));
            Assert.Equal(2, Log.Count(l => l == "Log: [NApp] 重新启动"));
            Assert.Equal("full", File.ReadAllText(Application.persistentDataPath + "/Img/Bg/LoginBg.jpg"));
            Assert.Equal("-1", File.ReadAllText(Application.persistentDataPath + "/verPart.txt"));
            // CsVer drops the trailing line break, reads 3 as the third part, and GetVer0 zeroes
            // that part to give 1.2.0.
            var v = new CsVer("1.2.3\r\n");
            Assert.Equal(("3", 3, "1.2.0"), (v._v3, v._n3, v.GetVer0()));
        }
    }
}
