using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// Text and Bytes are the two kinds NRes never caches. En_Text and En_GameObject share the
    /// loaders of Text and GameObject.
    /// </summary>
    public enum NResType
    {
        None,
        Text,
        Bytes,
        AB,
        GameObject,
        AudioClip,
        AnimationClip,
        Texture,
        Material,
        ExternalBehaviorTree,
        En_Text,
        En_GameObject,
        Scene,
    }

    public enum NResPathType
    {
        None,
        Auto,
        PC,
        Http,
        Resources,
        StreamingAssets,
        PersistentDataPath,
    }

    /// <summary>
    /// 资源路径：无扩展名的在 Resources 中，有扩展名的在下载目录或 StreamingAssets 中
    /// </summary>
    public class NResPath
    {
        public static string P_AB(string path)
        {
            return path;
        }

        public static string P_Audio(string path)
        {
            return "Audio/" + path;
        }

        public static string P_Img_Stream(string path)
        {
            return "Img/" + path;
        }

        public static string P_Unit_Xml(string name)
        {
            return "Unit/Xml/" + name;
        }

        /// <summary>
        /// For example, "hero" becomes Unit/Xml/AC_hero, beside Unit/Xml/hero from P_Unit_Xml.
        /// </summary>
        public static string P_Unit_ACXml(string name)
        {
            return "Unit/Xml/AC_" + name;
        }

        public static string P_Unit_AC(string clip)
        {
            return "Unit/Ani/" + clip;
        }

        public static string P_Unit_VALRETEC(string path)
        {
            return "Unit/VALRETEC/" + path;
        }
    }

    /// <summary>
    /// 目录，都以 / 结尾
    /// </summary>
    public class NDir
    {
        /// <summary>
        /// Each getter recomputes its path from Application on every access instead of caching it.
        /// </summary>
        public static string Sys_persistentDataPath { get { return Application.persistentDataPath + "/"; } }
        public static string WWW_persistentDataPath { get { return "file://" + Sys_persistentDataPath; } }
        public static string Sys_StreamingAssets { get { return Application.streamingAssetsPath + "/"; } }
        public static string WWW_StreamingAssets { get { return "file://" + Sys_StreamingAssets; } }

        /// <summary>
        /// 确保下载目录存在
        /// </summary>
        public static void Init()
        {
            // CreateDirectory also creates missing parent folders and does nothing if the folder
            // exists, so Init can be called repeatedly.
            System.IO.Directory.CreateDirectory(Sys_persistentDataPath);
        }
    }
}
