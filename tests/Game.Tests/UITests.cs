/*
 * Drives the game's UI layer through the engine test harness. Each test boots the app where it
 * needs the managers, opens or builds windows, sends pointer events through EventSystem, advances
 * time with Run or EngineLoop.Step, and then checks what is visible. The tests cover the confirm
 * dialogs and toast, the text table, buttons, tweens, mesh-modifying text and image effects,
 * UIRoot's canvas sizing, the follow-target HUD and NAudioG. The constructor fixes a 1280×720
 * screen before each test, and the canvas and follow-target expectations are worked out from that
 * size.
 */
using System.Collections.Generic;
using System.Linq;
using Origami;
using RENNOTIA;
using SYSALIN;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UITests : EngineTest
    {
        public UITests()
        {
            // The canvas sizes asserted later come from this size: 1280×720 gives an 800×450
            // canvas.
            Screen.SetResolution(1280, 720, false);
        }

        /// <summary>
        /// Steps the engine until the app logs the line that ends its data init, so that the
        /// managers, windows and text table used below exist.
        /// </summary>
        void Boot() { BootUntil("Log: [NApp] XData0.Init 完成"); }

        /// <summary>
        /// Creates a UI object with a RectTransform. Passing worldPositionStays false keeps its
        /// local layout values when it is parented.
        /// </summary>
        static GameObject UI(string name, Transform parent = null)
        {
            var g = new GameObject(name, typeof(RectTransform));
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        /// <summary>Builds an object from plain-text prefab lines, as serialized data would set its fields.</summary>
        static GameObject Make(string prefab) { return Object.Instantiate(Prefab.Parse("x", prefab)); }

        /// <summary>
        /// Opens the same two-button dialog three times and closes it with a different button each
        /// time. The close button runs the NO callback, which is why calls already holds "no" twice
        /// before the nested cases.
        /// </summary>
        [Fact]
        public void Confirm_Check_opens_the_dialog_and_each_button_hides_it_and_runs_its_callback()
        {
            Boot();
            var calls = new List<string>();
            foreach (var btn in new[] { "_btnOK", "_btnNO", "_btnClose" })
            {
                OManager0.Confirm.Check("退出？", () => calls.Add("ok"), () => calls.Add("no"));
                var w = NWConfirm_Check.I;
                Assert.True(w._g.activeSelf);
                // Check dialogs are parented under the Root_Net layer and show the given tip with
                // the default OK and NO labels.
                Assert.Same(UIRoot.I.Root_Net, w._t.parent);
                Assert.Equal(("退出？", "确定", "取消"), (w._lblTip.Text, w._lblOK.Text, w._lblNO.Text));
                EventSystem.Click(w._t.Find(btn).gameObject);
                Assert.False(w._g.activeSelf);
            }
            // A callback that opens the next dialog keeps that dialog's callback.
            foreach (var btn in new[] { "_btnOK", "_btnNO" })
            {
                // OK on the first dialog opens a second one with only an OK callback. NO opens one
                // with a null OK and a NO callback. So the second click of each pass adds ok2 or
                // no2, and no callback is lost when a dialog reopens itself.
                OManager0.Confirm.Check("一", () => OManager0.Confirm.Check("二", () => calls.Add("ok2")), () => OManager0.Confirm.Check("二", null, () => calls.Add("no2")));
                EventSystem.Click(NWConfirm_Check.I._t.Find(btn).gameObject);
                EventSystem.Click(NWConfirm_Check.I._t.Find(btn).gameObject);
            }
            Assert.Equal(new[] { "ok", "no", "no", "ok2", "no2" }, calls);
        }

        [Fact]
        public void Confirm_Tip_shows_one_button_and_its_close_button_only_when_asked()
        {
            Boot();
            int checks = 0;
            // Passing false as the third argument hides the close button. The later call without
            // it shows the button again.
            OManager0.Confirm.Tip("版本过旧", () => checks++, false);
            var w = NWConfirm_Tip.I;
            Assert.Same(UIRoot.I.Root_Top0, w._t.parent);
            Assert.Equal(("版本过旧", "确定"), (w._lblTip.Text, w._lblCheck.Text));
            Assert.False(w._btnClose.Active);
            EventSystem.Click(w._btnCheck._g);
            Assert.Equal(1, checks);
            Assert.False(w._g.activeSelf);
            OManager0.Confirm.Tip("再来", () => checks++);
            // Closing hides the window without running the callback, so checks stays at 1.
            EventSystem.Click(w._btnClose._g);
            Assert.Equal(1, checks);
            Assert.False(w._g.activeSelf);
            // The nested tip replaces the open one. The first click adds 1 and the second adds 10,
            // giving 11.
            OManager0.Confirm.Tip("一", () => OManager0.Confirm.Tip("二", () => checks += 10));
            EventSystem.Click(w._btnCheck._g);
            EventSystem.Click(w._btnCheck._g);
            Assert.Equal(11, checks);
        }

        [Fact]
        public void A_toast_shows_its_text_and_hides_at_the_end_of_its_tween()
        {
            Boot();
            // A toast opened by key shows the looked-up text under Root_Tip. It is still visible
            // after 1 s and hidden by 1.7 s, once its tween has ended.
            OManager0.Confirm.MsgByKey("cg@24");
            var w = NWMsg_Mini.I;
            Assert.Same(UIRoot.I.Root_Tip, w._t.parent);
            Assert.Equal("网络连接失败，请检查网络后重试", w._lblTip.Text);
            Run(1f);
            Assert.True(w._g.activeSelf);
            Run(0.7f);
            Assert.False(w._g.activeSelf);
            // A later Msg call reactivates the same window and replaces its text.
            OManager0.Confirm.Msg("再见");
            Assert.True(w._g.activeSelf);
            Assert.Equal("再见", w._lblTip.Text);
        }

        [Fact]
        public void The_start_loads_the_text_table_and_lookups_log_a_missing_key()
        {
            Boot();
            Assert.Equal("确定", OManager0.Text.GetByKey("zzj@56"));
            // An entry added to the shared dictionary is visible to lookups at once, and
            // GetByKey_Format fills its {0} placeholder with 3.
            OText.DictStringData["t@lv"] = "{0}级";
            Assert.Equal("3级", OManager0.Text.GetByKey_Format("t@lv", 3));
            // A missing key returns an empty string through both lookups, and each miss logs one
            // error, hence the count of 2.
            Assert.Equal(string.Empty, OManager0.Text.GetByKey("none@1"));
            Assert.Equal(string.Empty, OManager0.Text.GetByKey_Format("none@2", 1));
            Assert.Equal(2, Log.Count(l => l.StartsWith("Error: ID为 none@")));
            // UI_Lbl0 wraps an object carrying an OText, and SetTextByKey writes the looked-up
            // value into its Text.
            var lbl = new UI_Lbl0(UI("l").AddComponent<OText>().gameObject);
            lbl.SetTextByKey("cg@26");
            Assert.Equal("更新失败：", lbl.Text);
        }

        [Fact]
        public void UI_Btn0_runs_its_click_callback_plays_the_press_scale_and_the_click_sound()
        {
            Boot();
            var g = UI("btn", UIRoot.I.Root_Main0);
            g.AddComponent<EventListener>();
            var btn = new UI_Btn0(g);
            var clicks = new List<string>();
            btn.onClick = (b, e) => clicks.Add(b.Name);
            btn.onPress = (b, e, down) => clicks.Add(down ? "down" : "up");
            // Holding the pointer down scales the button to 0.93 within 0.2 s, and releasing it
            // returns the scale to 1.
            EventSystem.PointerDown(g);
            Run(0.2f);
            Assert.Equal(0.93f, g.transform.localScale.x, 3);
            EventSystem.PointerUp(g);
            Run(0.2f);
            Assert.Equal(1f, g.transform.localScale.x, 3);
            // A click goes through press and release, so it adds down and up before the click
            // callback adds the button's name, btn.
            EventSystem.Click(g);
            // The click sound plays as a one-shot on the sound source, and it may take some frames
            // to appear, hence RunUntil.
            Assert.True(RunUntil(() => NAudioG.I._sound._au.lastOneShot != null));
            Assert.Equal("btn_click", NAudioG.I._sound._au.lastOneShot.name);
            Assert.Equal(new[] { "down", "up", "down", "up", "btn" }, clicks);
        }

        [Fact]
        public void Tweens_play_once_loop_and_ping_pong()
        {
            // No Boot here, because tweens need only the engine loop.
            var g = UI("t");
            var s = g.AddComponent<TweenScale>();
            s._duration = 1; s._from = Vector3.zero; s._to = Vector3.one * 2;
            int ends = 0;
            s.AddOnTweenEnd(() => ends++);
            // The tween runs linearly from 0 to 2 over 1 s. At 0.5 s the scale is 1. By 1.1 s it
            // has reached 2, fired its end callback once and disabled itself.
            s.Reset(true);
            s.Play(true);
            Run(0.5f);
            Assert.Equal(1f, g.transform.localScale.x, 3);
            Run(0.6f);
            Assert.Equal((2f, 1, false), (g.transform.localScale.x, ends, s.enabled));

            var c = g.AddComponent<TweenCustom>();
            // Ping-pong runs from 10 to 20 over 1 s. After 1.5 s it has reached 20 and come
            // halfway back, to 15.
            c._duration = 1; c._from = 10; c._to = 20; c._playStyle = Tween.PlayStyle.PingPong;
            var seen = new List<float>();
            c.AddRunAction(seen.Add);
            c.Reset(true);
            c.Play(true);
            Run(1.5f);
            Assert.Equal(15f, seen.Last(), 3);
            Assert.Contains(20f, seen);

            // In loop mode RePlay starts again from 10. After 1.3 s the value has wrapped once and
            // sits 0.3 into the next cycle, which is 13.
            c._playStyle = Tween.PlayStyle.Loop;
            c.RePlay(true);
            Run(1.3f);
            Assert.Equal(13f, seen.Last(), 3);

            // With timeScale halved, a tween that ignores time scale still reaches its midpoint,
            // scale 1, after 0.5 s.
            Time.timeScale = 0.5f;
            s._ignoreTimeScale = true;
            s.RePlay(true);
            Run(0.5f);
            Assert.Equal(1f, g.transform.localScale.x, 3);
        }

        [Fact]
        public void Mesh_effects_change_the_rebuilt_mesh()
        {
            // Two glyphs give 12 vertices, six per glyph. The gradient gives vertex 0 the top
            // color and vertex 2 the bottom color. Spacing 2 puts the second glyph's first vertex
            // 2 units right of vertex 1 of the first glyph.
            var t = Make(". RectTransform Text Gradient TextSpacing TextSpacing._textSpacing=2 Text.fontSize=10 Text.alignment=MiddleLeft");
            var text = t.GetComponent<Text>();
            var grad = t.GetComponent<Origami.Gradient>();
            grad.topColor = new Color32(255, 0, 0, 255); grad.bottomColor = new Color32(0, 0, 255, 255);
            text.text = "ab";
            EngineLoop.Step(0.1f);
            var v = text.meshVertices;
            Assert.Equal(12, v.Count);
            Assert.Equal((255, 0), (v[0].color.r, v[0].color.b));
            Assert.Equal((0, 255), (v[2].color.r, v[2].color.b));
            Assert.Equal(v[1].position.x + 2, v[6].position.x, 3);
            // A 12-unit-wide centered box wraps "aaaa". Vertex 12, the first vertex of the third
            // glyph, starts the second line at the same x, -6.5, as the first line.
            var wrap = Make(". RectTransform Text TextSpacing TextSpacing._textSpacing=2 Text.fontSize=10 Text.alignment=MiddleCenter RectTransform.sizeDelta=12,100").GetComponent<Text>();
            wrap.text = "aaaa";
            EngineLoop.Step(0.1f);
            Assert.Equal((-6.5f, -6.5f), (wrap.meshVertices[0].position.x, wrap.meshVertices[12].position.x));

            var italic = Make(". RectTransform Text TextItalic Text.fontSize=10").GetComponent<Text>();
            italic.text = "ab";
            EngineLoop.Step(0.1f);
            // The expected italic positions are sums of offsets from the edges of the default
            // 100×100 rect, at ±50.
            Assert.Equal(-50f + 5.5f + 5f, italic.meshVertices[2].position.x, 3);
            Assert.Equal(50f + 3 + 5 + 1, italic.meshVertices[6].position.y, 3);
            Assert.Equal(50f - 10 + 3 - 4, italic.meshVertices[8].position.y, 3);

            var show = Make(". RectTransform Text TextShow TextShow._showNum=1 Text.fontSize=10").GetComponent<Text>();
            show.text = " ab";
            EngineLoop.Step(0.1f);
            // With _showNum 1, only one glyph's six vertices are kept.
            Assert.Equal(6, show.meshVertices.Count);

            // A sliced ImageFocus with a 20×10 area gives 54 vertices. Vertices 24 and 26 are the
            // corners of that area centered on the origin, at ±(10, 5).
            var focus = Make(". RectTransform ImageFocus RectTransform.sizeDelta=100,100 ImageFocus.type=Sliced ImageFocus._area=20,10").GetComponent<ImageFocus>();
            EngineLoop.Step(0.1f);
            Assert.Equal(54, focus.meshVertices.Count);
            Assert.Equal(new Vector3(-10, -5, 0), focus.meshVertices[24].position);
            Assert.Equal(new Vector3(10, 5, 0), focus.meshVertices[26].position);

            var o = Make(". RectTransform OText").GetComponent<OText>();
            o.IsUseMeshAlpha = true;
            o.Text = "ab";
            o.MeshAlpha = 0.5f;
            // MeshAlpha 0.5 scales each vertex alpha from full: 255 × 0.5 = 127.5, stored as 127.
            Assert.All(o.meshVertices, x => Assert.Equal(127, x.color.a));
        }

        [Fact]
        public void UIRoot_sizes_its_layers_to_the_canvas_and_converts_positions()
        {
            Boot();
            var canvas = (RectTransform)UIRoot.I.CanvasScaler.transform;
            // The canvas width stays 800 and the height follows the screen's aspect. The layer
            // roots, such as Root_Top3 and Root_Net, take the canvas size.
            Assert.Equal(new Vector2(800, 450), canvas.sizeDelta);
            Assert.Equal(canvas.sizeDelta, UIRoot.I.Root_Top3.sizeDelta);
            Screen.SetResolution(1600, 600, false);
            EngineLoop.Step(0.1f);
            // At 1600×600 the canvas becomes 800×300, and UIScale is 1600 / 800 = 2.
            Assert.Equal(new Vector2(800, 300), UIRoot.I.Root_Net.sizeDelta);
            Assert.Equal(2f, UIRoot.I.UIScale, 3);
            var world = UIRoot.I.Root_Main0.TransformPoint(new Vector3(120, -40, 0));
            // GetCanvasPos undoes the layer's TransformPoint and returns the local (120, -40) to
            // within 0.01.
            var p = UIRoot.GetCanvasPos(world);
            Assert.Equal(120f, p.x, 2);
            Assert.Equal(-40f, p.y, 2);
        }

        [Fact]
        public void NUIFollowTarget_keeps_its_element_over_the_target_and_hides_it_off_screen()
        {
            Boot();
            var cam = new GameObject("cam");
            // Camera.main finds the camera by this tag, and the follower projects through it.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            var target = new GameObject("unit");
            target.transform.position = new Vector3(1, 0, 10);
            var hud = UI("hud", UIRoot.I.Root_Top0);
            var pan = UI("pan", hud.transform);
            var f = hud.AddComponent<NUIFollowTarget>();
            f.target = target.transform;
            f.InitAwake(pan);
            Run(0.3f);
            Assert.True(pan.activeSelf);
            var vp = Camera.main.WorldToViewportPoint(target.transform.position);
            // The HUD's local x is the target's viewport offset from center times the 800-unit
            // canvas width, floored.
            Assert.Equal(Mathf.FloorToInt((vp.x - 0.5f) * 800), (int)hud.transform.localPosition.x);
            // At x 100 the target leaves the view, so the follower deactivates its pan child.
            target.transform.position = new Vector3(100, 0, 10);
            Run(0.3f);
            Assert.False(pan.activeSelf);
        }

        [Fact]
        public void NAudioG_plays_music_and_sounds_by_id_with_its_volume_rules()
        {
            Boot();
            NAudioG.PlayBGM("btn_click");
            NAudioG.PlayBGM2("btn_click");
            Assert.True(RunUntil(() => NAudioG.I._bgm._au.isPlaying && NAudioG.I._bgm2._au.isPlaying));
            // Both music players run together, and the first one loops.
            Assert.True(NAudioG.I._bgm._au.loop);
            NAudioG.PauseBGM();
            Assert.False(NAudioG.I._bgm._au.isPlaying);
            // With the BGM volume at 0, UnPauseBGM leaves the music stopped.
            NAudioG.SetVolume_BGM(0);
            NAudioG.UnPauseBGM();
            Assert.False(NAudioG.I._bgm._au.isPlaying);
            NAudioG.StopBGM2();
            Assert.False(NAudioG.I._bgm2._au.isPlaying);
            NAudioG.SetVolume_Sound(0);
            // With the sound volume at 0, PlaySound produces no one-shot even after 0.3 s.
            NAudioG.PlaySound("btn_click");
            Run(0.3f);
            Assert.Null(NAudioG.I._sound._au.lastOneShot);
            // Restores both volumes to 1 after the muted checks.
            NAudioG.SetVolume_BGM(1); NAudioG.SetVolume_Sound(1);
        }
    }
}
