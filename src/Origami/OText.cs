/*
 * A UI Text that shows either a literal string or an entry looked up by key in a shared static
 * table, optionally filled with format arguments, and can give every vertex one alpha. SetKey and
 * SetArgs select table mode, while Text and SetText select literal mode; each then calls
 * UpdateText, which rebuilds geometry and, when IsFixView is on, resizes the RectTransform to the
 * text. Keyed text appears only after InitDict_public has filled DictStringData.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using SYSALIN;
using UnityEngine;

namespace Origami
{

    /// <summary>
    /// 按键从文本表读取文本并显示。
    /// #作用：
    /// #动态变化字符串后自动展开表达式。
    /// #显示动态构建的文本
    /// </summary>
    public class OText : Text, IUIMeshAlpha
    {
        /// <summary>
        /// 是否直接显示文本(不查询文本表)
        /// </summary>
        [SerializeField]
        public bool IsSys = false;
        /// <summary>
        /// 填入文字覆盖模版
        /// </summary>
        private object[] _args;
        /// <summary>
        /// 根据文本调整外框大小
        /// </summary>
        [SerializeField]
        public bool IsFixView = false;

        [SerializeField]
        [Tooltip("是否启用网格透明度调整")]
        protected bool _enableAlpha = false;

        [SerializeField]
        protected string _value = string.Empty;
        [Range(0, 1)]
        [SerializeField]
        protected float _alpha = 1;


        #region IUIMeshAlpha
        public bool IsUseMeshAlpha
        {
            get { return _enableAlpha; }
            set { _enableAlpha = value; }
        }

        public float MeshAlpha
        {
            get { return _alpha; }
            // Setting the alpha rebuilds the text at once, while changing IsUseMeshAlpha takes
            // effect only at the next rebuild.
            set { _alpha = value; UpdateText(); }
        }

        /// <summary>
        /// 该方法可以获取最新的渲染数据对其进行修改
        /// </summary>
        /// <param name="vh"></param>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            //先执行父类的该函数
            base.OnPopulateMesh(vh);
            if (!_enableAlpha) return;
            // 顶点列表
            var verts = new List<UIVertex>();
            // GetUIVertexStream expands the quads into a triangle list with six vertices per quad,
            // which is why the result goes back through AddUIVertexTriangleStream after Clear.
            vh.GetUIVertexStream(verts);

            // 生成顶点集合
            var vtsResult = new List<UIVertex>();
            for (int i = 0; i < verts.Count; i++)
            {
                UIVertex vt = verts[i];
                // Alpha is replaced, not multiplied: _alpha 0.5 gives 127.5, cast to 127, whatever
                // the vertex alpha was before.
                vt.color.a = (byte)(_alpha * 255);
                vtsResult.Add(vt);
            }

            vh.Clear();
            vh.AddUIVertexTriangleStream(vtsResult);
        }
         
        #endregion


        #region 文本交互
        public void SetKey(string key, params object[] args)
        {
            // Switches to table mode; the key and arguments are kept so every later rebuild
            // formats again from the stored template.
            IsSys = false;
            _args = args;
            _value = key;
            UpdateText();
        }

        public void SetArgs(params object[] args)
        {
            IsSys = false;
            _args = args;
            UpdateText();
        }

        /// <summary>
        /// Text属性
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set
            {
                IsSys = true;
                m_Text = value;
                UpdateText();
            }
        }



        /// <summary>
        /// 修改文本
        /// </summary>
        public void SetText(string text, params object[] args)
        {
            this.Text = string.Format(text, args);
        }

        #endregion

        #region 更新文本及变形
        /// <summary>
        /// 重新请求最新文本
        /// </summary>
        protected override void UpdateGeometry()
        {
            if(IsSys)
            {
                base.UpdateGeometry();
                return;
            }

            // Keys have the form page@key, as built in InitDict_public. On a miss TryGetValue
            // writes null into m_Text and the base geometry is not rebuilt.
            if (DictStringData.TryGetValue(_value, out m_Text))
            {
                UpdateArgs();
                base.UpdateGeometry();
            }

        }

        /// <summary>
        /// 更新模版数据
        /// </summary>
        private void UpdateArgs()
        {
            if (_args == null || _args.Length == 0) return;
            // Each rebuild formats the freshly looked-up template, so arguments do not pile up:
            // template "Lv {0}" with argument 5 shows "Lv 5" every time.
            m_Text = string.Format(m_Text, _args);
        }


        // 强制刷所有属性数据
        public void UpdateText()
        {
            if (!enabled)
                return;
            UpdateGeometry();
            // Runs after UpdateGeometry because in table mode that is where m_Text receives the
            // looked-up string that the preferred sizes measure.
            SetFixView();
        }


        public void SetFixView()
        {
            if (IsFixView)
            {
                var _rt = this.GetComponent<RectTransform>();
                float inX = _rt.sizeDelta.x;
                float inY = _rt.sizeDelta.y;
                // With wrapping on, the width stays as set and the height grows to fit the wrapped
                // lines; with overflow the height is left alone.
                switch (base.horizontalOverflow)
                {
                    case HorizontalWrapMode.Wrap:
                        inY = this.preferredHeight;
                        break;
                    case HorizontalWrapMode.Overflow:
                    default:
                        break;
                }

                switch (base.verticalOverflow)
                {
                    // Under vertical truncation the width is set to the text's preferred width.
                    case VerticalWrapMode.Truncate:
                        inX = this.preferredWidth;
                        break;
                    case VerticalWrapMode.Overflow:
                    default:
                        break;
                }

                _rt.sizeDelta = new Vector2(inX, inY);
            }
        }

        /// <summary>
        /// 期望高度(文本)
        /// </summary>
        public override float preferredHeight
        {
            get
            {
                if (!base.font.dynamic)
                {
                    // For non-dynamic fonts one extra scaled line is added: fontSize 24 on a font
                    // with fontSize 12 and lineHeight 14 adds 28.
                    var scaleFactor = (float)fontSize / base.font.fontSize;
                    var lineHeight = font.lineHeight  * scaleFactor;
                    return base.preferredHeight + lineHeight;
                }
                else
                {
                    return base.preferredHeight;
                }
            }
        }
        #endregion


         #region Data格式化


        /// <summary>
        /// 文本数据存储
        /// </summary>
        public static Dictionary<string, string> DictStringData = new Dictionary<string, string>();



        /// <summary>
        /// 加载文本保存至内存
        /// </summary>
        public static void InitDict_public(Action endFn)
        {
            // Existing entries are dropped before loading, so lookups miss until the callback
            // below has run.
            DictStringData.Clear();
            //加载文本表
            string mPath = RENNOTIA.NPath.GetTxtPath_public();
            NRes.Load_Bytes(mPath, (data) =>
            {
                data = SYSALIN.Tool.ZAScmodel.Log3(data);
                // The stream holds a page count, then for each page a name, an entry count and
                // that many key and value strings, read in this order.
                Aio.OctetsStream os = new Aio.OctetsStream(Aio.Octets.Wrap(data));
                int pageNum = os.UnmarshalSize();
                for (int k = 0; k < pageNum; k++)
                {
                    string pageName = os.UnmarshalString();
                    int pageSize = os.UnmarshalSize();
                    for (int i = 0; i < pageSize; i++)
                    {
                        string mkey = string.Format("{0}@{1}", pageName, os.UnmarshalString());
                        string mValue = os.UnmarshalString();
                        // Add throws on a repeated page@key, which would stop the load before
                        // endFn is called.
                        DictStringData.Add(mkey, mValue);
                    }
                }
                if (endFn != null) endFn();

            });
        }
        #endregion

    }
}
