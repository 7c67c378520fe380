/*
 * Entry point for resource loading. Each request becomes an NL_Info holding path, type and
 * completion callback, and it finishes through LoadEnd, which calls that callback. Unity assets
 * already recorded by AddRes are returned at once. Otherwise the NL_Info resolves its location in
 * Init, and a pooled loader for the type does the work. The typed wrappers cast _dataO for text
 * and bytes, or _dataU for Unity objects, so a wrong type gives null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 资源加载入口
    /// 每次加载生成一个 NL_Info，由它决定文件的位置，加载完成只回调一次
    /// </summary>
    public class NRes
    {
        /// <summary>
        /// 本机打包的AB目录（Windows 下 StreamingAssets 中没有时从这里取）
        /// </summary>
        public static string _PathAB = Application.dataPath + "/../AB/";
        /// <summary>
        /// 资源版本号（缓存用）
        /// </summary>
        public static int _verID = 0;

        /// <summary>
        /// Keyed by the exact path string passed to Load; text and bytes are never served from this
        /// cache.
        /// </summary>
        static Dictionary<string, UnityEngine.Object> _res = new Dictionary<string, UnityEngine.Object>();

        /// <summary>
        /// 记录已加载的 Unity 资源，同一路径再次加载时直接返回
        /// </summary>
        public static void AddRes(string path, UnityEngine.Object obj)
        {
            if (obj != null)
                _res[path] = obj;
        }

        /// <summary>
        /// 清除已加载资源的记录（文件更新后重新加载）
        /// </summary>
        public static void Dispose()
        {
            _res.Clear();
        }

        /// <summary>
        /// 加载，文件不存在时回调的数据为空
        /// </summary>
        public static void Load(string path, NResType type, Action<NL_Info> onEnd)
        {
            NL_Info e = new NL_Info();
            e._path = path;
            e._type = type;
            e._pathType = NResPathType.Auto;
            e._onEnd = onEnd;
            // The loader receives LoadEnd as its completion hook, the same call the early exits
            // below use.
            e._onLoadItemEnd = LoadEnd;
            UnityEngine.Object u;
            // The u != null test uses Unity's null check, so an entry whose object has been
            // destroyed falls through to a fresh load.
            if (type != NResType.Text && type != NResType.Bytes && _res.TryGetValue(path, out u) && u != null)
            {
                e._dataU = u;
                LoadEnd(e);
                return;
            }
            // A failed Init and a file marked missing both end the request at once with no data;
            // only the failed Init also logs an error.
            if (!e.Init())
            {
                Debug.LogError("文件不存在：" + path);
                LoadEnd(e);
                return;
            }
            if (e._fileNoExist)
            {
                LoadEnd(e);
                return;
            }
            // The loader comes from a per-type pool; types without a loader, such as None or
            // Scene, throw at this point.
            NRes_Load.GetItem(e._type).StartLoad(e);
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        public static void LoadEnd(NL_Info e)
        {
            e._onEnd(e);
        }

        public static void Load_Text(string path, Action<string> endFn)
        {
            Load(path, NResType.Text, e => endFn(e._dataO as string));
        }

        public static void Load_Bytes(string path, Action<byte[]> endFn)
        {
            Load(path, NResType.Bytes, e => endFn(e._dataO as byte[]));
        }

        public static void Load_Texture(string path, Action<Texture2D> endFn)
        {
            Load(path, NResType.Texture, e => endFn(e._dataU as Texture2D));
        }

        public static void Load_AudioClip(string path, Action<AudioClip> endFn)
        {
            Load(path, NResType.AudioClip, e => endFn(e._dataU as AudioClip));
        }

        public static void Load_AnimationClip(string path, Action<AnimationClip> endFn)
        {
            Load(path, NResType.AnimationClip, e => endFn(e._dataU as AnimationClip));
        }

        public static void Load_ExternalBehaviorTree(string path, Action<BehaviorDesigner.Runtime.ExternalBehaviorTree> endFn)
        {
            Load(path, NResType.ExternalBehaviorTree, e => endFn(e._dataU as BehaviorDesigner.Runtime.ExternalBehaviorTree));
        }

        public static void LoadAB(string path, Action<AssetBundle> endFn)
        {
            Load(path, NResType.AB, e => endFn(e._dataU as AssetBundle));
        }

        /// <summary>
        /// 加载预制体
        /// </summary>
        public static void Load_RItem(string path, Action<GameObject> endFn)
        {
            Load(path, NResType.GameObject, e => endFn(e._dataU as GameObject));
        }

        /// <summary>
        /// 按路径加载图集
        /// </summary>
        public static void Load_Ico(string path, Action<Origami.OAtlas> endFn)
        {
            // A null prefab passes null through instead of calling GetComponent.
            Load_RItem(path, e => endFn(e == null ? null : e.GetComponent<Origami.OAtlas>()));
        }

        /// <summary>
        /// 按名称加载图集（Atlas/名称）
        /// </summary>
        public static void Load_Atlas(string atlasName, Action<Origami.OAtlas> endFn)
        {
            Load_Ico("Atlas/" + atlasName, endFn);
        }

        /// <summary>
        /// 按窗口ID加载窗口预制体
        /// </summary>
        public static void Load_Window(int id, Action<GameObject> endFn)
        {
            Load_RItem(SW_Path0.GetPrefabPath(id), endFn);
        }
    }
}
