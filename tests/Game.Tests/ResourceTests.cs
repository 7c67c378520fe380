/*
 * Checks how NRes finds and delivers each resource kind. Every test builds its own dataPath in
 * which Resources and StreamingAssets hold files of the same names but different contents, so the
 * value that arrives shows which source was used. A GameObject named NApp carries the NRes_LoadM
 * component. LoadAll starts a load and steps frames until the callback fires, and Check compares
 * the value with the content of the expected source. One more test covers GD, which saves and
 * reads BSON documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using MongoDB.Bson;
using SYSALIN;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ResourceTests : EngineTest
    {
        /// <summary>
        /// Two new temp folders per test instance, replacing the ones the base constructor set.
        /// </summary>
        readonly string _data = Files.NewDir(), _persist = Files.NewDir();

        public ResourceTests()
        {
            Application.dataPath = _data;
            Application.persistentDataPath = _persist;
            // Added before any load is started.
            new GameObject("NApp").AddComponent<NRes_LoadM>();
            var prefab = ". RectTransform\n_lbl RectTransform\n";
            var res = _data + "/Resources/T/";
            Files.Write(res + "t.txt", "res text");
            Files.Write(res + "b.bytes", new byte[] { 1, 2, 3 });
            Files.Write(res + "img.png", Files.Png(4, 2));
            Files.Write(res + "s.wav", new byte[] { 0 });
            Files.Write(res + "a.anim", "length=2");
            Files.Write(res + "p.prefab", prefab);
            Files.Write(res + "m.mat", "shader=UI/Default");
            var sa = _data + "/StreamingAssets/";
            Files.Write(sa + "t.txt", "stream text");
            Files.Write(sa + "b.bytes", new byte[] { 4, 5 });
            Files.Write(sa + "img.png", Files.Png(8, 8));
            Files.Write(sa + "s.wav", new byte[] { 0 });
            // In StreamingAssets, the animation, prefab and material are zip bundles (.ab) that
            // each hold one asset, while Resources holds the raw files.
            Files.Write(sa + "a.ab", Files.Zip(("a.anim", Files.Utf8("length=3"))));
            Files.Write(sa + "p.ab", Files.Zip(("p.prefab", Files.Utf8(prefab))));
            Files.Write(sa + "m.ab", Files.Zip(("m.mat", Files.Utf8("shader=UI/Default"))));
            Files.Write(sa + "u/bundle.ab", Files.Zip(("x.xml", Files.Utf8("<Root/>"))));
            // Backs the Load_Window test.
            Files.Write(_data + "/Resources/UI/Com/panConfirm_Check.prefab", prefab);
        }

        /// <summary>Loads through NRes as callers do; returns every value the callback got.</summary>
        List<object> LoadAll(string kind, string path)
        {
            // After the first callback, 0.2 s more is run so that a second callback would also be
            // collected; callers assert there was only one. Material and tree loads return the
            // _dataU of the result.
            var got = new List<object>();
            switch (kind)
            {
                case "text": NRes.Load_Text(path, e => got.Add(e)); break;
                case "bytes": NRes.Load_Bytes(path, e => got.Add(e)); break;
                case "texture": NRes.Load_Texture(path, e => got.Add(e)); break;
                case "audio": NRes.Load_AudioClip(path, e => got.Add(e)); break;
                case "anim": NRes.Load_AnimationClip(path, e => got.Add(e)); break;
                case "prefab": NRes.Load_RItem(path, e => got.Add(e)); break;
                case "material": NRes.Load(path, NResType.Material, e => got.Add(e._dataU)); break;
                case "tree": NRes.Load(path, NResType.ExternalBehaviorTree, e => got.Add(e._dataU)); break;
                case "ab": NRes.LoadAB(path, e => got.Add(e)); break;
            }
            Assert.True(RunUntil(() => got.Count > 0));
            Run(0.2f);
            return got;
        }

        /// <summary>
        /// For example, a texture's height is 8 from StreamingAssets (Png(8, 8)) and 2 from
        /// Resources (Png(4, 2)).
        /// </summary>
        static void Check(string kind, object v, bool stream)
        {
            switch (kind)
            {
                case "text": Assert.Equal(stream ? "stream text" : "res text", v); break;
                case "bytes": Assert.Equal(stream ? new byte[] { 4, 5 } : new byte[] { 1, 2, 3 }, v); break;
                case "texture": Assert.Equal(stream ? 8 : 2, ((Texture2D)v).height); break;
                case "audio": Assert.IsType<AudioClip>(v); break;
                case "anim": Assert.Equal(stream ? 3f : 2f, ((AnimationClip)v).length); break;
                case "prefab": Assert.NotNull(((GameObject)v).transform.Find("_lbl")); break;
                case "material": Assert.Equal("UI/Default", ((Material)v).shader.name); break;
                case "ab": Assert.NotNull(((AssetBundle)v).LoadAsset<TextAsset>("x.xml")); break;
            }
        }

        /// <summary>
        /// Names under StreamingAssets. The Resources path is "T/" plus the name without its
        /// extension, so "a.ab" maps to "T/a", which loads Resources/T/a.anim.
        /// </summary>
        static readonly Dictionary<string, string> StreamFile = new Dictionary<string, string>
        {
            { "text", "t.txt" }, { "bytes", "b.bytes" }, { "texture", "img.png" }, { "audio", "s.wav" },
            { "anim", "a.ab" }, { "prefab", "p.ab" }, { "material", "m.ab" }, { "ab", "u/bundle.ab" },
        };

        [Theory]
        [InlineData("text")] [InlineData("bytes")] [InlineData("texture")] [InlineData("audio")]
        [InlineData("anim")] [InlineData("prefab")] [InlineData("material")] [InlineData("ab")]
        public void Each_type_loads_once_from_resources_streaming_assets_and_http(string kind)
        {
            // AssetBundles have no Resources form and are not loaded over HTTP here.
            if (kind != "ab")
            {
                var r = LoadAll(kind, "T/" + Path.GetFileNameWithoutExtension(StreamFile[kind]));
                Assert.Single(r);
                Check(kind, r[0], false);
            }
            var s = LoadAll(kind, StreamFile[kind]);
            Assert.Single(s);
            Check(kind, s[0], true);
            if (kind == "ab") return;
            // Serves the StreamingAssets folder itself, so the HTTP copy must have the streaming
            // contents.
            var srv = new GameServerStandIn.UpdateServer(0, _data + "/StreamingAssets");
            var url = srv.Url;
            try
            {
                var h = LoadAll(kind, url + StreamFile[kind]);
                Assert.Single(h);
                Check(kind, h[0], true);
            }
            finally { srv.Stop(); }
        }

        [Fact]
        public void A_downloaded_copy_in_persistentDataPath_wins()
        {
            // Same relative name as StreamingAssets/t.txt, but with different text.
            Files.Write(_persist + "/t.txt", "downloaded");
            Assert.Equal(new object[] { "downloaded" }, LoadAll("text", "t.txt"));
        }

        [Fact]
        public void A_missing_file_is_reported_once_and_called_back_once_with_null()
        {
            // A missing file must give exactly one callback with null and exactly one log entry.
            // This is repeated with the platform set to OSXPlayer, which is put back to
            // WindowsPlayer before the HTTP cases.
            Assert.Equal(new object[] { null }, LoadAll("text", "none.txt"));
            Assert.Single(Log);
            Log.Clear();
            Application.platform = RuntimePlatform.OSXPlayer;
            Assert.Equal(new object[] { null }, LoadAll("bytes", "none.bytes"));
            Assert.Single(Log);
            Application.platform = RuntimePlatform.WindowsPlayer;
            var srv = new GameServerStandIn.UpdateServer(0, _data + "/StreamingAssets");
            try
            {
                foreach (var kind in new[] { "text", "bytes", "texture", "audio", "tree" })
                {
                    Log.Clear();
                    Assert.Equal(new object[] { null }, LoadAll(kind, srv.Url + "none." + kind));
                    Assert.Single(Log);
                }
            }
            finally { srv.Stop(); }
        }

        [Fact]
        public void Load_Window_loads_a_window_prefab_by_its_id()
        {
            GameObject got = null;
            // The window id resolves to Resources/UI/Com/panConfirm_Check.prefab, written in the
            // constructor; the loaded object keeps the file's name.
            NRes.Load_Window(RENNOTIA.SW0.Confirm_Check, e => got = e);
            Assert.True(RunUntil(() => got != null));
            Assert.Equal("panConfirm_Check", got.name);
        }

        [Fact]
        public void GD_saves_a_document_as_base64_zlib_and_reads_it_back()
        {
            // The file is decoded by hand: base64 first, then zlib, giving JSON text. Missing keys
            // return the default that was passed in (5) or the date the test expects, and reading
            // a missing file returns null.
            var path = GD.GetPath("save/user.dat");
            var doc = new BsonDocument { { "lv", 7 }, { "name", "中文" }, { "on", true } };
            Assert.True(GD.Save(path, doc));
            var raw = Convert.FromBase64String(File.ReadAllText(path));
            var json = new StreamReader(new ZLibStream(new MemoryStream(raw), CompressionMode.Decompress)).ReadToEnd();
            Assert.Contains("\"lv\" : 7", json);
            var back = GD.Read(path);
            Assert.Equal(7, GD.GetInt(back, "lv"));
            Assert.Equal("中文", GD.GetString(back, "name"));
            Assert.True(GD.GetBool(back, "on"));
            Assert.Equal(5L, GD.GetLong(back, "missing", 5));
            Assert.Equal(new DateTime(2000, 1, 1), GD.GetDateTime(back, "missing"));
            Assert.Null(GD.Read(GD.GetPath("none.dat")));
        }
    }
}
