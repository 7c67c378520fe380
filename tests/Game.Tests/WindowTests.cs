/*
 * Tests for the SUI window manager and related UI pieces, run after the Boot scene has set up SUI
 * and UIRoot. Window commands queue per window and finish on later frames, while a mask under
 * UIRoot stays up as long as commands are pending; tests poll with RunUntil and then check window
 * state, parent transform, mask and log lines. Other tests cover a first open that waits for data
 * sessions and prefabs, locked windows during close-others, scene teardown, UI_Ico0 image sources
 * and the reporter overlay. Dispose puts the debug and code-model statics back to fixed values for
 * the next test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Aio;
using Origami;
using PluginEx_Reporter;
using RENNOTIA;
using SYSALIN;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class WindowTests : EngineTest
    {
        /// <summary>
        /// Window ids used across the tests; Bag is registered only inside the prefab test.
        /// </summary>
        const int Loading = 517669, LoadMin = SW0.Confirm_Tip, Bag = 5001;

        public override void Dispose()
        {
            NApp.IsDebug = true;
            NConfig._codeModel = 0;
            base.Dispose();
        }

        void Boot()
        {
            // The Boot scene is loaded only when SUI does not exist yet, so later tests in a run
            // reuse the booted UI.
            if (SUI.I == null) SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(Booted));
        }

        /// <summary>
        /// True while the mask object under Root_Mask is active, which the tests expect during
        /// pending window operations.
        /// </summary>
        static bool Masked { get { return UIRoot.I.Root_Mask.Find("mask").gameObject.activeSelf; } }

        [Fact]
        public void Open_and_close_commands_for_one_window_run_in_order()
        {
            Boot();
            var ends = new List<string>();
            // Open, close and open again on one id are queued. Right after the calls the window
            // counts as open but not yet opened and the mask is up; the callbacks then run in call
            // order, and the mask drops once all three have ended.
            SUI.I.ShowWindow(Loading, () => ends.Add("open"));
            SUI.I.CloseWindow(Loading, () => ends.Add("close"));
            SUI.I.ShowWindow(Loading, () => ends.Add("open2"));
            Assert.True(SUI.I.IsOpen(Loading));
            Assert.False(SUI.I.IsOpened(Loading));
            Assert.True(Masked);
            Assert.True(RunUntil(() => ends.Count == 3));
            Assert.Equal(new[] { "open", "close", "open2" }, ends);
            Assert.True(SUI.I.IsOpened(Loading));
            Assert.False(Masked);
            var w = SUI.I.GetWindow(Loading);
            // Loading is parented under Root_Main0, and its _lblDes label carries the text from
            // its prefab.
            Assert.Same(UIRoot.I.Root_Main0, w._t.parent);
            Assert.Equal("加载中", w._t.Find("_lblDes").GetComponent<OText>().text);
        }

        [Fact]
        public void A_first_open_waits_for_its_prefabs_and_data_sessions_and_a_script_close_ends_once()
        {
            // Writes a minimal panBag prefab so the WBag script can open; WBag adds data session
            // 3001 and the extra prefab UI/Com/panLoading.
            StartTests.Boot(1, true);
            Files.Write(Application.dataPath + "/Resources/UI/Bag/panBag.prefab", ". RectTransform\n");
            Boot();
            // Maps id Bag to the prefab panBag under UI/Bag/.
            SW_Path0.Init(new Dictionary<int, SWData> { { Bag, new SWData("panBag") } }, new Dictionary<string, string> { { "panBag", "UI/Bag/" } });
            var asked = new List<int>();
            // Records each data request so the test can count how often session 3001 is asked for.
            SCmd0._fn_GetData = id => asked.Add(id);
            bool opened = false;
            SUI.I.ShowWindow(Bag, () => opened = true);
            // After 0.5 s the session has been asked for once, the window is still waiting and the
            // network loader shows; after another 3.2 s and SDataLoader.ReLoad it has been asked
            // for three times in all.
            Run(0.5f);
            Assert.Equal(new[] { 3001 }, asked);
            Assert.False(opened);
            Assert.True(UIRoot.I.Root_Net.Find("loadNet").gameObject.activeSelf);
            Run(3.2f);
            SDataLoader.ReLoad();
            Assert.Equal(new[] { 3001, 3001, 3001 }, asked);
            // A reply to 3001 holding a marshalled 0 completes the session. The window then opens,
            // holds the extra prefab, has run OnWindow_Create once (_created is 1) and hides the
            // loader.
            SessionHelper0.Cmd(CmdSender.ToE(3001, new OctetsStream().Marshal(0)));
            Assert.True(RunUntil(() => opened));
            var w = (SComWindow_Debug)SUI.I.GetWindow(Bag);
            Assert.Equal(WindowState.Opened, w._windowState);
            Assert.True(w._prefabs.ContainsKey("UI/Com/panLoading"));
            Assert.Equal(1, w._objCss.GetType().GetField("_created").GetValue(w._objCss));
            Assert.False(UIRoot.I.Root_Net.Find("loadNet").gameObject.activeSelf);
            // WBag ends its close animation at once, so the close callback runs once and exactly
            // one close-end log line is written.
            int closes = 0;
            SUI.I.CloseWindow(Bag, () => closes++);
            Run(0.5f);
            Assert.Equal(1, closes);
            lock (Log) Assert.Single(Log, l => l.Contains("【关闭窗口结束】"));
        }

        [Fact]
        public void Batch_operations_keep_the_mask_up_until_the_last_one_ends()
        {
            Boot();
            bool done = false;
            // One callback covers both ids, and the mask stays up until both windows are open.
            SUI.I.ShowWindows(() => done = true, Loading, LoadMin);
            Assert.True(Masked);
            Assert.True(RunUntil(() => done));
            Assert.False(Masked);
            Assert.True(SUI.I.IsOpened(Loading) && SUI.I.IsOpened(LoadMin));

            done = false;
            // The lock keeps LoadMin open while ShowWindows_CloseOther closes Loading and opens
            // Confirm_Check.
            SUI.I.AddLockID(LoadMin);
            SUI.I.ShowWindows_CloseOther(() => done = true, SW0.Confirm_Check);
            Assert.True(RunUntil(() => done));
            Assert.False(Masked);
            Assert.True(SUI.I.IsClosed(Loading));
            Assert.True(SUI.I.IsOpened(LoadMin));
            Assert.True(SUI.I.IsOpened(SW0.Confirm_Check));

            done = false;
            // After the unlock, ShowWindows_NoAniPlay finishes with Loading in Open_WaitAni.
            // AniPlay_Window then calls back before it returns and leaves the window Opened.
            SUI.I.RmvLockID(LoadMin);
            Assert.False(SUI.I.IsLock(LoadMin));
            SUI.I.ShowWindows_NoAniPlay(() => done = true, Loading);
            Assert.True(RunUntil(() => done));
            Assert.Equal(WindowState.Open_WaitAni, SUI.I.GetWindow(Loading)._windowState);
            done = false;
            SUI.I.AniPlay_Window(() => done = true, Loading);
            Assert.True(done);
            Assert.Equal(WindowState.Opened, SUI.I.GetWindow(Loading)._windowState);
            done = false;
            SUI.I.CloseWindows(() => done = true, Loading, LoadMin);
            Assert.True(RunUntil(() => done));
            Assert.True(SUI.I.IsClosed(Loading) && SUI.I.IsClosed(LoadMin));
            Assert.False(Masked);
            // Both windows remain in GetAllWindowState as Closed; sorting ids in descending order
            // fixes the order for the comparison.
            Assert.Equal(new[] { LoadMin, Loading }, SUI.I.GetAllWindowState().Where(k => k.Value == WindowState.Closed).Select(k => k.Key).OrderByDescending(k => k));
        }

        [Fact]
        public void DestroyOnScence_destroys_every_destroyable_window_and_temp_child()
        {
            Boot();
            bool done = false;
            SUI.I.ShowWindows(() => done = true, Loading, LoadMin);
            Assert.True(RunUntil(() => done));
            // With _canDestroy false, LoadMin survives DestroyOnScence while Loading is removed
            // and the four tmp children under Root_Temp are destroyed, leaving only panConfirm_Tip
            // there.
            SUI.I.GetWindow(LoadMin)._canDestroy = false;
            for (int i = 0; i < 4; i++) new GameObject("tmp" + i).transform.SetParent(UIRoot.I.Root_Temp);
            SUI.I.CloseWindow(LoadMin);
            Assert.True(RunUntil(() => SUI.I.IsClosed(LoadMin)));
            SUI.I.DestroyOnScence();
            Assert.Null(SUI.I.GetWindow(Loading));
            Assert.Equal(new[] { "panConfirm_Tip" }, UIRoot.I.Root_Temp.Cast<Transform>().Select(t => t.name));
        }

        [Fact]
        public void The_debug_host_logs_a_window_whose_script_class_is_missing()
        {
            // No SG_Debug.WConfirm_Tip class exists, so the debug host logs the missing class and
            // leaves _objCss null, yet the open still completes.
            Boot();
            bool done = false;
            SUI.I.ShowWindow(LoadMin, () => done = true);
            Assert.True(RunUntil(() => done));
            Assert.Contains("Error: 类不存在：SG_Debug.WConfirm_Tip", Log);
            Assert.Null(((SComWindow_Debug)SUI.I.GetWindow(LoadMin))._objCss);
        }

        [Fact]
        public void UI_Ico0_shows_atlas_streamed_resource_and_url_images_and_turns_gray()
        {
            // Copied assets get a generated atlas with sprites btn and bg at 32x16 and a 5x6
            // resource PNG, and a local update server serves a 7x9 PNG.
            var assets = Files.CopyAssets();
            Application.dataPath = assets;
            Files.Write(assets + "/Resources/Atlas/Com.prefab", ". OAtlas OAtlas._names=btn,bg OAtlas._size=32,16\n");
            Files.Write(assets + "/Resources/Img/Icon.png", Files.Png(5, 6));
            var web = Files.NewDir();
            Files.Write(web + "/head.png", Files.Png(7, 9));
            var srv = new GameServerStandIn.UpdateServer(0, web);
            var url = srv.Url + "head.png";
            try
            {
                Boot();
                var g = new GameObject("ico", typeof(RectTransform), typeof(OImage));
                var ico = new UI_Ico0(g);
                // Each source is checked through Snap and Size: atlas bg gives 32x16, the streamed
                // LoginBg 8x8, the resource icon 5x6 and the URL image 7x9.
                ico.SetSprite("Com", "bg");
                Assert.True(RunUntil(() => ico.Atlas != null));
                ico.Snap();
                Assert.Equal((new Vector2(32, 16), "bg"), (ico.Size, ico.SpriteName));
                int ends = 0;
                ico.SetImg_Stream("Bg/LoginBg.jpg", () => ends++);
                Assert.True(RunUntil(() => ends == 1));
                ico.Snap();
                Assert.Equal(new Vector2(8, 8), ico.Size);
                ico.SetImg_Resources("Img/Icon", () => ends++);
                Assert.True(RunUntil(() => ends == 2));
                ico.Snap();
                Assert.Equal(new Vector2(5, 6), ico.Size);
                ico.SetImg_Url(url, () => ends++);
                // A second icon asks for the same URL at the same time, and both callbacks must
                // fire before the count reaches 4.
                new UI_Ico0(new GameObject("ico2", typeof(RectTransform), typeof(OImage))).SetImg_Url(url, () => ends++);
                Assert.True(RunUntil(() => ends == 4));
                ico.Snap();
                Assert.Equal(new Vector2(7, 9), ico.Size);
                // IsGray swaps the image material between the UI/Default_Gray and UI/Default
                // shaders and reports the flag back.
                ico.IsGray = true;
                Assert.Equal(("UI/Default_Gray", true), (g.GetComponent<OImage>().material.shader.name, ico.IsGray));
                ico.IsGray = false;
                Assert.Equal(("UI/Default", false), (g.GetComponent<OImage>().material.shader.name, ico.IsGray));
            }
            finally { srv.Stop(); }
        }

        [Fact]
        public void ReporterGUI_raises_the_mask_while_it_is_open()
        {
            Boot();
            // Adding ReporterGUI raises the mask, and destroying the object after one frame lowers
            // it again.
            var g = new GameObject("reporter", typeof(Reporter));
            g.AddComponent<ReporterGUI>();
            Assert.True(Masked);
            EngineLoop.Step(0.1f);
            Object.DestroyImmediate(g);
            Assert.False(Masked);
        }
    }
}
