/*
 * Drives the Boot scene up to the SDK login and checks what happens next. The static QDKSettings
 * fields are used to force an init error, a channel exit dialog or an empty token. Tests that need
 * the network start a local GameServer and set NConfig.ServerPort to its Port. Their finally
 * blocks close all client links before stopping the server, and Dispose puts the shared settings
 * back.
 */
using System;
using GameServerStandIn;
using QSDK;
using RENNOTIA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class LoginTests : EngineTest
    {
        /// <summary>
        /// Restores the static settings that other tests expect, such as the token that
        /// A_refused_login blanks. Time.timeScale is reset too, because PauseGame sets it to 0 and
        /// a failed assert could skip ResumeGame.
        /// </summary>
        public override void Dispose()
        {
            QDKSettings.initError = null;
            QDKSettings.hasExitDialog = false;
            QDKSettings.user.token = "token10001";
            Time.timeScale = 1;
            base.Dispose();
        }

        void Boot() { BootUntil("Log: [QDK] login"); }

        [Fact]
        public void SDK_init_ends_its_stage_and_a_failure_shows_the_toast_and_stops_there()
        {
            // Makes SDK init fail with this message. The test checks the toast, then checks that
            // boot stopped after stage 2 of 5.
            QDKSettings.initError = "网络错误";
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(() => Has("Log: [Toast] sdk初始化失败: 网络错误")));
            // Five more frames, so a stage 3 that went on anyway would have had time to log.
            Run(0.5f);
            Assert.True(Has("Log: [NApp] 启动阶段 2/5 完成"));
            Assert.False(Has("Log: [NApp] 启动阶段 3/5 完成"));
        }

        [Fact]
        public void Escape_asks_before_quitting_or_hands_over_to_the_channel_exit()
        {
            Boot();
            // The key is held for exactly one frame and then released, so later frames do not see
            // it again.
            Input.SetKey(KeyCode.Escape, true);
            EngineLoop.Step(0.1f);
            Input.SetKey(KeyCode.Escape, false);
            Assert.Equal("确定要退出游戏吗？", NWConfirm_Check.I._lblTip.Text);
            // Quitting is only requested once the confirm window's OK button is clicked.
            Assert.False(Application.isQuitRequested);
            EventSystem.Click(NWConfirm_Check.I._btnOK._g);
            Assert.True(Application.isQuitRequested);

            // The second half boots again on a fresh engine. Log is cleared so Has cannot match
            // lines from the first boot. With hasExitDialog set, CheckQuit hands over to the SDK
            // exit and quit is requested without the confirm window.
            EngineLoop.Reset();
            Log.Clear();
            QDKSettings.hasExitDialog = true;
            Boot();
            GameSDK.I.CheckQuit();
            Assert.True(Has("Log: [QDK] exit"));
            Assert.True(Application.isQuitRequested);
        }

        /// <summary>
        /// Works on a copy of Assets so the repository is never changed. The prefab's _lblConfig
        /// text pairs skin names with images ("default" and "summer"), separated by an escaped \n.
        /// Summer.jpg is a 20x10 PNG header.
        /// </summary>
        void BootWithSkin(string config)
        {
            EngineLoop.Reset();
            Log.Clear();
            var a = Files.CopyAssets();
            Application.dataPath = a;
            Files.Write(a + "/Resources/UI/Login/panLogin_Bg.prefab",
                ". RectTransform\n_icoBg RectTransform OImage\n_icoBg/_lblConfig RectTransform OText Text.m_Text=default|Bg/LoginBg.jpg\\nsummer|Bg/Summer.jpg\n");
            Files.Write(a + "/StreamingAssets/Img/Bg/Summer.jpg", Files.Png(20, 10));
            Files.Write(a + "/StreamingAssets/config.txt", config);
            Boot();
            Assert.True(NWLogin_Bg.I.IsInited);
            Assert.Same(Origami.UIRoot.I.Root_Base0, NWLogin_Bg.I._t.parent);
        }

        [Fact]
        public void The_login_background_shows_the_image_of_the_skin_in_config_txt()
        {
            // Covers three cases: a plain config, the same config zlib-packed and base64-encoded
            // behind a WBCG prefix, and an unknown skin. The unknown skin yields 8x8, so
            // Summer.jpg was not used.
            BootWithSkin("[皮肤]\nName=summer\n");
            Assert.Equal(new Vector2(20, 10), NWLogin_Bg.I._icoBg.Size);

            BootWithSkin("WBCG" + Convert.ToBase64String(Files.Zlib("[皮肤]\nName=summer\n")) + "\n");
            Assert.Equal(new Vector2(20, 10), NWLogin_Bg.I._icoBg.Size);

            BootWithSkin("[皮肤]\nName=winter\n");
            Assert.Equal(new Vector2(8, 8), NWLogin_Bg.I._icoBg.Size);
        }

        [Fact]
        public void The_SDK_login_leads_to_the_account_and_area_logins()
        {
            // The listening port is read back from Port and written into the config before boot.
            var server = new GameServer(0);
            NConfig.ServerPort = server.Port;
            try
            {
                Boot();
                Assert.True(RunUntil(() => Has("Log: [SG] 登录完成：u_10001")));
                // Each expected reply is logged with No:0 followed by a space.
                foreach (var id in new[] { SEvent0.Account.E_PlatLogin, SEvent0.Player.E_AreaLogin, SEvent0.Other.E_Loading })
                    Assert.True(Has("Log: [收到] " + id + " No:0 "));
                Assert.Equal(GameSDKImp.IMEI, SystemInfo.deviceUniqueIdentifier);
            }
            finally { Aio.Server.I.CloseAll(); server.Stop(); }
        }

        [Fact]
        public void The_program_connects_once_the_server_starts_and_logs_in_again_after_a_drop()
        {
            // The server is stopped right after it is created, so its port is known but nothing
            // listens on it. Boot logs a connect error, and a new server on the same port then
            // lets the client log in.
            var server = new GameServer(0);
            NConfig.ServerPort = server.Port;
            server.Stop();
            try
            {
                Boot();
                Assert.True(RunUntil(() => Has("Error: [服务器] 连接退出 127.0.0.1:" + NConfig.ServerPort)));
                server = new GameServer(NConfig.ServerPort);
                Assert.True(RunUntil(() => Has("Log: [SG] 登录完成：u_10001"), 20f));
                // Locked because log entries may arrive while it is cleared.
                lock (Log) Log.Clear();
                server.DropClients();
                Assert.True(RunUntil(() => Has("Log: [SG] 登录完成：u_10001"), 20f));
                // After the drop only one client is connected, and it ran the account login and
                // the key exchange again.
                var c = Assert.Single(server.Clients);
                Assert.Contains(GameServer.PlatLogin, c.Received);
                Assert.Contains(GameServer.KeyExchange, c.Received);
            }
            finally { Aio.Server.I.CloseAll(); server.Stop(); }
        }

        [Fact]
        public void A_refused_login_shows_the_text_of_its_code_as_a_toast()
        {
            var server = new GameServer(0);
            NConfig.ServerPort = server.Port;
            // An empty token makes the server refuse the account login with NoToken.
            QDKSettings.user.token = "";
            try
            {
                Boot();
                // Waits until the mini message window exists before reading its text.
                Assert.True(RunUntil(() => NWMsg_Mini.I != null));
                Assert.Equal("登录令牌为空", NWMsg_Mini.I._lblTip.Text);
                Assert.True(Has("Log: [收到] " + SEvent0.Account.E_PlatLogin + " No:" + GameServer.NoToken + " 登录令牌为空"));
            }
            finally { Aio.Server.I.CloseAll(); server.Stop(); }
        }

        /// <summary>
        /// Logout fires onLogoutSuccess once and empties UserId. The switch-account function
        /// restores user 10001 through onSwitchAccountSuccess. PauseGame and ResumeGame set
        /// Time.timeScale to 0 and then 1.
        /// </summary>
        [Fact]
        public void SDK_services_go_through_NSDK0_to_the_stand_ins()
        {
            Boot();
            var sdk = new NSDK0();
            int logouts = 0;
            UserInfo switched = null;
            NSDK0.onLogoutSuccess = () => logouts++;
            NSDK0.onSwitchAccountSuccess = u => switched = u;
            NSDK0.Logout();
            Assert.Equal(1, logouts);
            Assert.Equal(string.Empty, sdk.UserId());
            QDK.I.callFunction(FuncType.FUNC_TYPE_SWITCH_ACCOUNT);
            Assert.Equal("10001", switched.uid);
            Assert.Equal("10001", sdk.UserId());
            sdk.ShowToolbar(ToolbarPlace.QUICK_SDK_TOOLBAR_TOP_LEFT);
            sdk.HideToolbar();
            sdk.EnterUserCenter();
            sdk.PauseGame();
            Assert.Equal(0f, Time.timeScale);
            sdk.ResumeGame();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1, NSDK0.CopyText("复制"));
            Assert.Equal("复制", NSDK0.GetCopyText());
            NSDK0.ShowToast("提示");
            GameSDKImp.OpenUrl("http://127.0.0.1/help");
            foreach (var l in new[] { "[QDK] showToolBar QUICK_SDK_TOOLBAR_TOP_LEFT", "[QDK] hideToolBar", "[QDK] callFunction FUNC_TYPE_USER_CENTER",
                "[QDK] callFunction FUNC_TYPE_PAUSE", "[Toast] 提示", "[OpenUrl] http://127.0.0.1/help" })
                Assert.True(Has("Log: " + l), l);
            Assert.Equal(("standin", 1, "game"), (NSDK0.ChannelName(), NSDK0.ChannelType(), NSDK0.GetConfigValue("appId")));
            string host = "::1";
            var family = System.Net.Sockets.AddressFamily.InterNetwork;
            // The host "::1" is left as it is, while the family passed in as InterNetwork comes
            // back as InterNetworkV6.
            GameSDKImp.CheckIPAddress(ref host, ref family);
            Assert.Equal(("::1", System.Net.Sockets.AddressFamily.InterNetworkV6), (host, family));
        }
    }
}
