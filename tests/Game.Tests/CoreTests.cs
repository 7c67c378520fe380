/*
 * xUnit tests that pin the behaviour of the game's component scripts and static helpers. Each test
 * builds GameObject hierarchies in code, drives frames through EngineLoop.Step or the base class's
 * Run, and then asserts positions, active flags, log lines or returned values. ComponentJobTests
 * covers MonoBehaviours that react to enable, disable and per-frame updates. DataJobTests covers
 * parsing, layout, timers, a worker thread, XML, binary and lookup helpers. NInput.I, the SW_Path0
 * tables, the SW_Ico0 hook and NL_Thread hold static state, so their tests clear or reinstall it
 * around the checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MongoDB.Bson;
using Origami;
using RENNOTIA;
using SYSALIN;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ComponentJobTests : EngineTest
    {
        /// <summary>
        /// Creates a named child under p. Passing false to SetParent leaves the child's local
        /// transform at its defaults, so the local positions asserted later start from zero.
        /// </summary>
        static GameObject Child(GameObject p, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(p.transform, false);
            return g;
        }

        [Fact]
        public void AddPos_moves_only_the_grandchildren()
        {
            var root = new GameObject("root");
            var child = Child(root, "c");
            var grand = Child(child, "g");
            var deep = Child(grand, "d");
            // AddPos on the root acts only at depth two. After one frame, grand's local x is
            // -1000, while child (depth one) and deep (depth three) both keep 0.
            root.AddComponent<AddPos>();
            EngineLoop.Step(0.1f);
            Assert.Equal(-1000f, grand.transform.localPosition.x);
            Assert.Equal(0f, child.transform.localPosition.x);
            Assert.Equal(0f, deep.transform.localPosition.x);
        }

        [Fact]
        public void Delay_hides_then_shows_after_its_time()
        {
            var g = new GameObject("d");
            var kid = Child(g, "k");
            g.AddComponent<Delay>().delayTime = 1f;
            // After the first 0.1 s frame the object and its child are both hidden. Run(1.1f)
            // brings the total to 1.2 s, past delayTime 1, and both show again.
            EngineLoop.Step(0.1f);
            Assert.False(g.activeSelf);
            Assert.False(kid.activeSelf);
            Run(1.1f);
            Assert.True(g.activeSelf);
            Assert.True(kid.activeSelf);
        }

        [Fact]
        public void DelayedDestroyController_destroys_its_object_after_the_delay()
        {
            var g = new GameObject("d");
            g.AddComponent<DelayedDestroyController>().destroyDelay = 1f;
            // Unity overrides == for destroyed objects, so g == null turns true once g is
            // destroyed even though the reference remains. At 0.8 s the object is still under the
            // 1 s delay; 0.8 + 0.4 = 1.2 s passes it.
            Run(0.8f);
            Assert.True(g != null);
            Run(0.4f);
            Assert.True(g == null);
        }

        [Fact]
        public void NDelayReset1_hides_children_on_enable_and_shows_them_later()
        {
            var g = new GameObject("d");
            var a = Child(g, "a");
            // The object is switched off before the component is added, so SetActive(true) below
            // delivers its enable handling. That hides child a at once; 0.6 s then passes
            // delayTime 0.5 and a shows again.
            g.SetActive(false);
            g.AddComponent<NDelayReset1>().delayTime = 0.5f;
            g.SetActive(true);
            Assert.False(a.activeSelf);
            Run(0.6f);
            Assert.True(a.activeSelf);
        }

        [Fact]
        public void NPosReset1_zeroes_the_position_on_disable()
        {
            var g = new GameObject("p");
            g.AddComponent<NPosReset1>();
            g.transform.localPosition = new Vector3(3, 4, 5);
            // Disabling the object is what triggers NPosReset1, so the (3,4,5) local position
            // reads as zero straight after.
            g.SetActive(false);
            Assert.Equal(Vector3.zero, g.transform.localPosition);
        }

        [Fact]
        public void ScaleParticles_scales_sizes_by_ScaleSize()
        {
            var g = new GameObject("fx");
            var p = Child(g, "p");
            var ps = p.AddComponent<ParticleSystem>();
            ps.startSize = 2f;
            p.AddComponent<ParticleSystemRenderer>().lengthScale = 1f;
            // After one frame each size is multiplied by ScaleSize: startSize 2 × 2 = 4 and
            // lengthScale 1 × 2 = 2, compared to three decimals.
            g.AddComponent<ScaleParticles>().ScaleSize = 2f;
            EngineLoop.Step(0.1f);
            Assert.Equal(4f, ps.startSize, 3);
            Assert.Equal(2f, p.GetComponent<ParticleSystemRenderer>().lengthScale, 3);
        }

        [Fact]
        public void NDebug_stopwatch_logs_the_elapsed_time_and_ignores_unknown_ids()
        {
            // A matched start and stop writes exactly one log line with the time_load prefix.
            // Stopping an id that was never started writes nothing that names it.
            NDebug.st_Start("load");
            NDebug.st_Stop("load");
            NDebug.st_Stop("never");
            Assert.Single(Log, l => l.StartsWith("Log: [time_load]: "));
            Assert.DoesNotContain(Log, l => l.Contains("never"));
        }

        [Fact]
        public void NGameObj_helpers_parent_find_and_delete()
        {
            var root = new GameObject("ui");
            var panel = Child(root, "panel");
            var btn = new GameObject("btn");
            btn.transform.localPosition = new Vector3(5, 5, 5);
            // AddChild_Pos0 reparents btn under panel and resets its (5,5,5) local position to
            // zero. Find then resolves the slash path from the root name, and SetActive takes a
            // path relative to the transform it is given.
            NGameObj.AddChild_Pos0(panel.transform, btn.transform);
            Assert.Equal(Vector3.zero, btn.transform.localPosition);
            Assert.Same(btn.transform, NGameObj.Find("ui/panel/btn"));
            NGameObj.SetActive(root.transform, "panel/btn", false);
            Assert.False(btn.activeSelf);
            btn.AddComponent<NPosReset1>();
            // DestroyCss removes the component of the given type from btn. DelObj by root name
            // leaves nothing for Find to return.
            NGameObj.DestroyCss(btn, typeof(NPosReset1));
            Assert.Null(btn.GetComponent<NPosReset1>());
            NGameObj.DelObj("ui");
            Assert.Null(NGameObj.Find("ui"));
        }

        /// <summary>
        /// Minimal subclass whose constructor passes the GameObject to Init, so the UI_Base0
        /// helpers can run on a plain hierarchy.
        /// </summary>
        class Wrap : UI_Base0
        {
            public Wrap(GameObject g) { Init(g); }
        }

        [Fact]
        public void UI_Base0_shows_only_the_named_children()
        {
            var g = new GameObject("w");
            Child(g, "a"); Child(g, "b"); Child(g, "c");
            var w = new Wrap(g);
            // With names, only children a and c are shown and b is hidden. The int overload with 1
            // leaves child 0 shown and child 2 hidden. GetChild follows the live sibling order, so
            // after SetAsFirstSibling index 0 is c.
            w.SetActivesInChildren("a", "c");
            Assert.Equal(new[] { true, false, true }, new[] { w.GetChild(0).gameObject.activeSelf, w.GetChild(1).gameObject.activeSelf, w.GetChild(2).gameObject.activeSelf });
            w.SetActivesInChildren(1);
            Assert.True(w.GetChild(0).gameObject.activeSelf);
            Assert.False(w.GetChild(2).gameObject.activeSelf);
            w.GetChild(2).SetAsFirstSibling();
            Assert.Equal("c", w.GetChild(0).name);
        }

        [Fact]
        public void NInput_runs_the_first_binding_whose_key_is_pressed()
        {
            var owner = new object();
            var fired = new List<string>();
            // NInput.I is shared, so its bindings are cleared first. Both bindings use key j.
            // While j is held, the first Update runs only the KeyDown action and the Update after
            // a frame runs only the Key action, giving down then held.
            NInput.I.Clear();
            NInput.I.Add(owner, "j", NInputType.KeyDown, () => fired.Add("down"));
            NInput.I.Add(owner, "j", NInputType.Key, () => fired.Add("held"));
            Input.SetKey("j", true);
            NInputM.Update();
            EngineLoop.Step(0.1f);
            NInputM.Update();
            Assert.Equal(new[] { "down", "held" }, fired);
            // Rmv by owner and key drops both j bindings, so a further Update adds nothing to the
            // two recorded calls.
            NInput.I.Rmv(owner, "j");
            NInputM.Update();
            Assert.Equal(2, fired.Count);
        }

        [Fact]
        public void NLayer_init_sets_the_collision_matrix()
        {
            // After Init the hit box layer ignores layer 0, units ignore each other and flying
            // hits, and ground still collides with units. _HitBoxAll is the mask of layers 21 to
            // 23: 2097152 + 4194304 + 8388608 = 14680064.
            NLayer.Init();
            Assert.True(Physics.GetIgnoreLayerCollision(NLayer.N_HitBoxA, 0));
            Assert.True(Physics.GetIgnoreLayerCollision(NLayer.N_Unit, NLayer.N_Unit));
            Assert.True(Physics.GetIgnoreLayerCollision(NLayer.N_HitFly, NLayer.N_Unit));
            Assert.False(Physics.GetIgnoreLayerCollision(NLayer.N_Ground, NLayer.N_Unit));
            Assert.Equal((1 << 21) | (1 << 22) | (1 << 23), (int)NLayer._HitBoxAll);
        }
    }

    public class DataJobTests : EngineTest
    {
        [Fact]
        public void ORect_measures_splits_and_overlaps()
        {
            // Pivot (0.2, 0.5) puts 20 % of the 10-wide rect left of the centre: xMin = -0.2 × 10
            // = -2 and xMax = -2 + 10 = 8. ContainsRect returns an int, which is 4 for a unit rect
            // at the centre.
            var r = new ORect(Vector2.zero, new Vector2(10, 10), new Vector2(0.2f, 0.5f));
            Assert.Equal(-2f, r.xMin, 4);
            Assert.Equal(8f, r.xMax, 4);
            Assert.Equal(4, r.ContainsRect(new ORect(Vector2.zero, Vector2.one)));
            Assert.False(r.OverlapRect(new ORect(new Vector2(20, 0), Vector2.one)));
            // SplitRect(2, 1) gives two 5 × 10 cells side by side. The second starts at x = -2 + 5
            // = 3 and at y = -5, the rect's bottom edge.
            var cells = r.SplitRect(2, 1);
            Assert.Equal(2, cells.Count);
            Assert.Equal(new Vector2(3, -5), cells[1].Min);
        }

        [Fact]
        public void OSort_lays_out_active_children_in_lines()
        {
            var g = new GameObject("grid", typeof(RectTransform));
            var kids = new List<RectTransform>();
            for (int i = 0; i < 4; i++)
            {
                var c = new GameObject("c" + i, typeof(RectTransform));
                c.transform.SetParent(g.transform, false);
                kids.Add((RectTransform)c.transform);
                kids[i].sizeDelta = new Vector2(50, 50);
            }
            // The fourth child is deactivated and must not take a slot in the layout.
            kids[3].gameObject.SetActive(false);
            var s = g.AddComponent<OSort>();
            // With MaxNum 2 and 50-unit cells, RightDown fills a row left to right and then moves
            // down, placing each child at its cell centre: (25,-25), (75,-25), then the third
            // wraps to (25,-75).
            s.IsNum = true; s.MaxNum = 2; s.IsUseCell = true; s.CellSize = new Vector2(50, 50); s.SortForward = OSort.Forward.RightDown;
            s.Sort();
            Assert.Equal(new Vector3(25, -25, 0), kids[0].localPosition);
            Assert.Equal(new Vector3(75, -25, 0), kids[1].localPosition);
            Assert.Equal(new Vector3(25, -75, 0), kids[2].localPosition);

            // Centred, one line of three is centred on the origin in each mode.
            foreach (var (isNum, useCell) in new[] { (true, true), (true, false), (false, true), (false, false) })
            {
                // Three active children 50 wide make a 150-wide line, within both MaxNum 3 and
                // MaxWidth 200. Every mode therefore yields a single line with centres at -50, 0
                // and 50.
                s.IsNum = isNum; s.IsUseCell = useCell; s.MaxNum = 3; s.MaxWidth = 200; s.IsCenterX = s.IsCenterY = true;
                s.Sort();
                Assert.Equal(new Vector3(-50, 0, 0), kids[0].localPosition);
                Assert.Equal(new Vector3(50, 0, 0), kids[2].localPosition);
            }
        }

        [Fact]
        public void OString_converts_text_to_values()
        {
            // Strings are split on the separator: '1|2|3' gives ints, an empty string gives an
            // empty list, and colour parts are 0–255 values scaled to 0–1.
            Assert.Equal(new List<int> { 1, 2, 3 }, OString.ToListInt32("1|2|3", "|"));
            Assert.Empty(OString.ToListString("", ","));
            Assert.Equal(new Color(1, 0, 0, 1), OString.ToColor("255,0,0", ","));
            // Pairs are split by ';' and then by '='. Get returns the value parsed as the type of
            // its default, or the default itself when the key is missing, as mp gives 7.
            var kd = OString.ToKeyData("hp=5;pos=1,2;tags=a|b", ";", "=");
            Assert.Equal(5, kd.Get("hp", 0));
            Assert.Equal(7, kd.Get("mp", 7));
            Assert.Equal(new Vector2(1, 2), kd.Get("pos", Vector2.zero));
            Assert.Equal(new List<string> { "a", "b" }, kd.Get("tags", new List<string>()));
            // Under de-DE the comma is the decimal mark, so this checks that '1.5' still parses as
            // 1.5. The finally block restores the culture for later tests.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Assert.Equal(new Vector2(1.5f, 2), OString.ToVector2("1.5,2", ",")); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void HList_finds_the_last_true_and_HComponent_visits_parents_first()
        {
            // For lists whose trues come first, FindHalf returns the index of the last true: 0 for
            // [T,F], 1 for [T,T,F] and 2 when all are true. It returns 0 when none is true and -1
            // for an empty list.
            Assert.Equal(0, HList.FindHalf(new List<bool> { true, false }, b => b));
            Assert.Equal(1, HList.FindHalf(new List<bool> { true, true, false }, b => b));
            Assert.Equal(0, HList.FindHalf(new List<bool> { false, false, false }, b => b));
            Assert.Equal(2, HList.FindHalf(new List<bool> { true, true, true }, b => b));
            Assert.Equal(-1, HList.FindHalf(new List<bool>(), b => b));

            var root = new GameObject("r");
            var kid = new GameObject("k");
            kid.transform.SetParent(root.transform);
            kid.AddComponent<NPosReset1>();
            root.AddComponent<NPosReset1>();
            var seen = new List<string>();
            // kid got its component before root, yet the visit order is r then k. The walk
            // therefore follows the hierarchy, parent first, rather than the order the components
            // were added.
            HComponent.LoopComponent<NPosReset1>(root.transform, c => seen.Add(c.name));
            Assert.Equal(new[] { "r", "k" }, seen);
        }

        [Fact]
        public void NColor0_NItem0_NTime_and_NWar_convert_values()
        {
            // Colour channels are divided by 255, so 127.5 / 255 = 0.5. ID12 and ID34 give 12 and
            // 34 from 123456, and Is returns true for 12.
            Assert.Equal(new Color(1, 0, 0.5f, 1), NColor0.NewColor(255, 0, 127.5f));
            Assert.Equal(12, NItem0.ID12(123456));
            Assert.Equal(34, NItem0.ID34(123456));
            Assert.True(NItem0.Is(123456, 12));
            // Time zero maps to 08:00 on 1 Jan 1970, eight hours after the Unix epoch. A
            // whole-second time survives the round trip unchanged.
            Assert.Equal(new System.DateTime(1970, 1, 1, 8, 0, 0), NTime.JavaMiniSecendToTime(0));
            var t = new System.DateTime(2020, 6, 7, 20, 46, 17);
            Assert.Equal(t, NTime.JavaMiniSecendToTime(NTime.TimeToJavaMiniSecend(t)));
            // Two consecutive GetNewID calls differ by exactly one.
            int a = NWar.GetNewID(), b = NWar.GetNewID();
            Assert.Equal(a + 1, b);
        }

        [Fact]
        public void NTimer_counts_down_counts_up_and_describes_times()
        {
            // A 3 s countdown, with CountTime called after each 0.5 s frame. Eight frames cover 4
            // s; the second event fires twice, the finish event once, and _isCount ends false.
            var timer = new NTimer(3f);
            int steps = 0, done = 0;
            timer.AddSecondEvent(_ => steps++);
            timer.AddFinishEvent(_ => done++);
            timer.Start();
            for (int i = 0; i < 8; i++) { EngineLoop.Step(0.5f); timer.CountTime(); }
            Assert.Equal(2, steps);
            Assert.Equal(1, done);
            Assert.False(timer._isCount);

            // When counting up through five 0.5 s frames, TotalTimes reads 2 rather than 2.5.
            var up = new NTimer();
            up.Start();
            for (int i = 0; i < 5; i++) { EngineLoop.Step(0.5f); up.TotalTime(); }
            Assert.Equal(2f, up.TotalTimes);

            // 90061 s = 86400 + 3600 + 60 + 1, which is one day, one hour, one minute and one
            // second. Zero gives an empty string. IsToday holds for 03:00 and 23:00 on the same
            // date.
            Assert.Equal("1天1小时1分1秒", NTimer.GetCountTimeDes(90061));
            Assert.Equal(string.Empty, NTimer.GetCountTimeDes(0));
            Assert.True(NTimer.IsToday(new System.DateTime(2020, 1, 1, 3, 0, 0), new System.DateTime(2020, 1, 1, 23, 0, 0)));
        }

        [Fact]
        public void NTimerG_runs_delayed_and_repeated_callbacks()
        {
            var g = new NTimerG();
            var once = 0;
            var reps = new List<int>();
            // RunDelay fires once after 1 s within the 3 s of frames. Run with period 0.5 and
            // count 3 fires three times, and the _runCount handed to the callback counts down 3,
            // 2, 1.
            g.RunDelay(1f, d => once++);
            g.Run(0.5f, 3, d => reps.Add(d._runCount), 0f);
            for (int i = 0; i < 30; i++) { EngineLoop.Step(0.1f); g.Update(); }
            Assert.Equal(1, once);
            Assert.Equal(new[] { 3, 2, 1 }, reps);
            var removed = 0;
            // RunDelay_My returns its entry. Removing that entry before its 0.2 s have passed
            // means it never fires.
            var my = g.RunDelay_My(0.2f, d => removed++);
            g.Remove(my);
            for (int i = 0; i < 5; i++) { EngineLoop.Step(0.1f); g.Update(); }
            Assert.Equal(0, removed);
            var each = 0;
            // A count of -1 with period 0 fires on each Update. After two Updates the callback has
            // run twice, well before its own removal at the sixth call.
            g.Run(0f, -1, d => { if (++each > 5) g.Remove(d); }, 0f);
            EngineLoop.Step(0.1f); g.Update();
            EngineLoop.Step(0.1f); g.Update();
            Assert.Equal(2, each);
        }

        [Fact]
        public void NL_Thread_runs_queued_IO_work_on_a_worker()
        {
            // Init starts the worker, and Dispose in the finally block stops it even when an
            // assert fails. The action records its thread id; the 5 s wait bounds the check, and a
            // different id shows RunIO did not run the work inline.
            NL_Thread.Init();
            try
            {
                var done = new System.Threading.ManualResetEventSlim();
                int worker = -1;
                NL_Thread.RunIO(() => { worker = System.Environment.CurrentManagedThreadId; done.Set(); });
                Assert.True(done.Wait(5000));
                Assert.NotEqual(System.Environment.CurrentManagedThreadId, worker);
            }
            finally { NL_Thread.Dispose(); }
        }

        [Fact]
        public void NXmlNode_reads_attributes_and_keeps_defaults()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<a n=' 5 ' b='1' t='true' f='1.5' s=' x '/>");
            var n = doc.DocumentElement;
            int i = 0, missing = 9; bool b = false, t = true; float f = 0; string s = null;
            // A missing attribute leaves the ref value untouched. The expected tuple fixes each
            // result: ' 5 ' trims to 5, the absent 'none' keeps 9, '1' reads true, 'true' reads
            // false, '1.5' gives 1.5 and ' x ' trims to 'x'.
            NXmlNode.GetValue(n, "n", ref i);
            NXmlNode.GetValue(n, "none", ref missing);
            NXmlNode.GetValue(n, "b", ref b);
            NXmlNode.GetValue(n, "t", ref t);
            NXmlNode.GetValue(n, "f", ref f);
            NXmlNode.GetValue(n, "s", ref s);
            Assert.Equal((5, 9, true, false, 1.5f, "x"), (i, missing, b, t, f, s));
        }

        [Fact]
        public void NString_helpers()
        {
            Assert.True(NString.HasCN("a中"));
            Assert.False(NString.HasCN("abc"));
            // GetByEnd takes 'a=1;b' from index 2 up to ';', giving "1". GetByStart returns the
            // text after '|'. GetRateStr turns 0.1234 into a percentage with two decimals.
            Assert.Equal("1", NString.GetByEnd("a=1;b", 2, ';'));
            Assert.Equal("bc", NString.GetByStart("a|bc", '|'));
            Assert.Equal("12.34%", NString.GetRateStr(0.1234f));
        }

        [Fact]
        public void StrDict_adds_once_and_finds_by_key_pairs()
        {
            // DictSSN_S is keyed by two strings and a number. Exist needs all three keys to match,
            // and a second Add with the same keys throws System.Exception. Rmv on DictS_TList
            // returns true when it removes the value.
            var d = new DictSSN_S();
            d.Add("a", "b", 1, "v");
            Assert.True(d.Exist("a", "b", 1));
            Assert.False(d.Exist("a", "b", 2));
            Assert.Throws<System.Exception>(() => d.Add("a", "b", 1, "w"));
            var l = new DictS_TList<int>();
            l.Add("k", 3);
            Assert.True(l.Exist("k", 3));
            Assert.True(l.Rmv("k", 3));
            Assert.False(l.Exist("k", 3));
        }

        [Fact]
        public void ZData_writes_and_reads_back_lists()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            ZData.WriteList_int(w, new List<int> { 1, 2 });
            // '中' checks that a non-ASCII string survives the write and the read.
            ZData.WriteList_string(w, new List<string> { "a", "中" });
            ZData.WriteList_NF(w, new List<ZRow<int, float>> { new ZRow<int, float>(7, 0.5f) });
            ZData.WriteList_NNN(w, new List<ZRow<int, int, int>> { new ZRow<int, int, int> { K = 1, V = 2, V2 = 3 } });
            // The stream is rewound before reading. The reads must follow the write order, since
            // all four lists share one stream.
            ms.Position = 0;
            var r = new BinaryReader(ms);
            Assert.Equal(new List<int> { 1, 2 }, ZData.ReadList_int(r));
            Assert.Equal(new List<string> { "a", "中" }, ZData.ReadList_string(r));
            var nf = ZData.ReadList_NF(r)[0];
            Assert.Equal((7, 0.5f), (nf.K, nf.V));
            Assert.Equal(3, ZData.ReadList_NNN(r)[0].V2);
        }

        [Fact]
        public void SW_Path0_and_SW_Ico0_look_up_windows_and_icons()
        {
            // These built-in entries answer before Init. Init then installs an id-to-data table
            // and a name-to-folder table, and the prefab path becomes folder plus name, as for id
            // 42.
            Assert.Equal("UI/Com/panConfirm_Check", SW_Path0.GetPrefabPath(SW0.Confirm_Check));
            Assert.Equal("WLoading", SW_Path0.GetWindowCssName(517669));
            Assert.Equal("Root_Boot", SW_Path0.GetRootCssName());
            SW_Path0.Init(new Dictionary<int, SWData> { { 42, new SWData("panBag") } }, new Dictionary<string, string> { { "panBag", "UI/Bag/" } });
            Assert.Equal(42, SW_Path0.GetWindowID_panName("panBag"));
            Assert.Equal("UI/Bag/panBag", SW_Path0.GetPrefabPath(42));
            // An unknown id returns an empty string and logs an error that starts with 'Error:
            // SW_Path'.
            Assert.Equal(string.Empty, SW_Path0.GetPrefabPath(999));
            Assert.Contains(Log, l => l.StartsWith("Error: SW_Path"));
            // SW_Ico0 calls a settable function. Dispose and the final Init with empty tables
            // clear the hook and the installed tables before later tests.
            SW_Ico0._fn_GetIcoPathByID = id => "ico/" + id;
            Assert.Equal("ico/5", SW_Ico0.GetIcoPathByID(5));
            SW_Ico0.Dispose();
            SW_Path0.Init(new Dictionary<int, SWData>(), new Dictionary<string, string>());
        }

        [Fact]
        public void NBsonDoc_turns_an_array_into_documents()
        {
            var arr = new BsonArray { new BsonDocument("a", 1), new BsonDocument("a", 2) };
            // Each BsonDocument in the array comes back, in order, as an entry in the list.
            var docs = NBsonDoc.ToDocList(arr);
            Assert.Equal(2, docs[1]["a"].AsInt32);
        }
    }
}
