/*
 * Holds the UI root RectTransform, its UI camera and the layered child containers, all found by
 * name under this object, and keeps every layer sized to the canvas. Awake keeps the parent alive
 * across scene loads, runs Init and then publishes the instance in the static I, which the static
 * coordinate helpers read. Init registers a callback on the canvas scaler so later screen changes
 * push the new size to all layers through ScreenSize.
 */
using UnityEngine;

namespace Origami
{
    public class UIRoot : MonoBehaviour
    {
        /// <summary>
        /// Assigned only at the end of Awake, so it is still null while Init runs and until this
        /// object has awoken.
        /// </summary>
        public static UIRoot I;
        /// <summary>
        /// UI根节点
        /// </summary>
        public RectTransform Root;

        /// <summary>
        /// canvas 缩放
        /// </summary>
        public OCanvasScaler CanvasScaler;

        /// <summary>
        /// UI相机
        /// </summary>
        public Camera UICamera;
        /// <summary>
        /// 写入图片将不显示,用于贴图加载
        /// </summary>
        public Transform Root_Temp;
        /// <summary>
        /// 初始界面底层
        /// </summary>
        public RectTransform Root_Base0;
        /// <summary>
        /// 游戏界面
        /// </summary>
        public RectTransform Root_Base1;
        /// <summary>
        /// 其他界面底层
        /// </summary>
        public RectTransform Root_Base2;
        /// <summary>
        /// 拖放物品(不隐藏)
        /// </summary>
        public RectTransform Root_Base3;
        /// <summary>
        /// 动态界面Root_Main0=>Root_Main1
        /// </summary>
        public RectTransform Root_Main0;
        /// <summary>
        /// Like the other layers, Root_Main1 to Root_Main3 are found by name in Init and resized by
        /// ScreenSize.
        /// </summary>
        public RectTransform Root_Main1;
        public RectTransform Root_Main2;
        public RectTransform Root_Main3;
        /// <summary>
        /// 引导界面
        /// </summary>
        public RectTransform Root_Main4;
        /// <summary>
        /// 系统界面(=>read)
        /// </summary>
        public RectTransform Root_Main5;
        /// <summary>
        /// 主菜单
        /// </summary>
        public RectTransform Root_Main6;
        /// <summary>
        /// 不隐藏界面(名字/动画/伤血)
        /// </summary>
        public RectTransform Root_Top0;
        /// <summary>
        /// 提示界面(爆炸?)
        /// </summary>
        public RectTransform Root_Top1;
        /// <summary>
        /// 信息界面
        /// </summary>
        public RectTransform Root_Top2;
        /// <summary>
        /// 对话消息
        /// </summary>
        public RectTransform Root_Top3;
        /// <summary>
        /// 聊天界面
        /// </summary>
        public RectTransform Root_Top4;
        /// <summary>
        /// 提示界面
        /// </summary>
        public RectTransform Root_Top5;

        /// <summary>
        /// 加载界面
        /// </summary>
        public RectTransform Root_Load;
        /// <summary>
        /// 信息提示界面
        /// </summary>
        public RectTransform Root_Tip;

        /// <summary>
        /// 网络请求
        /// </summary>
        public RectTransform Root_Net;
        /// <summary>
        /// 遮罩界面
        /// </summary>
        public RectTransform Root_Mask;

        /// <summary>
        /// 菜单遮罩
        /// </summary>
        public RectTransform WindowMask;
        /// <summary>
        /// Image and event listener components on the WindowMask object, fetched in Init.
        /// </summary>
        public OImage WindowMaskImage;
        public EventListener WindowMaskEvent;

        /// <summary>
        /// Reads the x scale of the parent object, the same object kept alive in Awake; y and z are
        /// not consulted.
        /// </summary>
        public float UIScale
        {
            get
            {
                return transform.parent.localScale.x;
            }
        }

        void Awake()
        {
            // Applied to the parent, not just this object, so the whole hierarchy under the parent
            // survives scene changes.
            DontDestroyOnLoad(transform.parent);
            Init();
            I = this;
        }



        public Vector2 ScreenSize
        {
            get
            {
                // Root's size stands for all layers because the setter writes the same value to
                // each of them.
                return Root.sizeDelta;
            }

            set
            {
                // Root_Temp is a plain Transform and is not resized here.
                Root.sizeDelta = value;
                Root_Base0.sizeDelta = value;
                Root_Base1.sizeDelta = value;
                Root_Base2.sizeDelta = value;
                Root_Base3.sizeDelta = value;
                Root_Main0.sizeDelta = value;
                Root_Main1.sizeDelta = value;
                Root_Main2.sizeDelta = value;
                Root_Main3.sizeDelta = value;
                Root_Main4.sizeDelta = value;
                Root_Main5.sizeDelta = value;
                Root_Main6.sizeDelta = value;
                Root_Top0.sizeDelta = value;
                Root_Top1.sizeDelta = value;
                Root_Top2.sizeDelta = value;
                Root_Top3.sizeDelta = value;
                Root_Top4.sizeDelta = value;
                Root_Top5.sizeDelta = value;
                Root_Load.sizeDelta = value;
                Root_Tip.sizeDelta = value;
                Root_Net.sizeDelta = value;
                Root_Mask.sizeDelta = value;
                WindowMask.sizeDelta = value;
            }
        }

        /// <summary>
        /// 初始化后直接锚定全屏
        /// </summary>
        public void Init()
        {
            // Root is this object's own RectTransform, while the scaler is looked up on the
            // parent.
            Root = transform.GetComponent<RectTransform>();
            CanvasScaler = transform.parent.GetComponent<OCanvasScaler>();
            // Every named child must exist; Find returns null for a missing name and the
            // GetComponent call on it then throws, stopping Init.
            UICamera = transform.Find("UICamera").GetComponent<Camera>();

            Root_Temp = transform.Find("Root_Temp");

            Root_Base0 = transform.Find("Root_Base0").GetComponent<RectTransform>();
            Root_Base1 = transform.Find("Root_Base1").GetComponent<RectTransform>();
            Root_Base2 = transform.Find("Root_Base2").GetComponent<RectTransform>();
            Root_Base3 = transform.Find("Root_Base3").GetComponent<RectTransform>();

            Root_Main0 = transform.Find("Root_Main0").GetComponent<RectTransform>();
            Root_Main1 = transform.Find("Root_Main1").GetComponent<RectTransform>();
            Root_Main2 = transform.Find("Root_Main2").GetComponent<RectTransform>();
            Root_Main3 = transform.Find("Root_Main3").GetComponent<RectTransform>();
            Root_Main4 = transform.Find("Root_Main4").GetComponent<RectTransform>();
            Root_Main5 = transform.Find("Root_Main5").GetComponent<RectTransform>();
            Root_Main6 = transform.Find("Root_Main6").GetComponent<RectTransform>();
            Root_Top0 = transform.Find("Root_Top0").GetComponent<RectTransform>();
            Root_Top1 = transform.Find("Root_Top1").GetComponent<RectTransform>();
            Root_Top2 = transform.Find("Root_Top2").GetComponent<RectTransform>();
            Root_Top3 = transform.Find("Root_Top3").GetComponent<RectTransform>();
            Root_Top4 = transform.Find("Root_Top4").GetComponent<RectTransform>();
            Root_Top5 = transform.Find("Root_Top5").GetComponent<RectTransform>();
            Root_Tip = transform.Find("Root_Tip").GetComponent<RectTransform>();
            Root_Net = transform.Find("Root_Net").GetComponent<RectTransform>();
            Root_Mask = transform.Find("Root_Mask").GetComponent<RectTransform>();

            Root_Load = transform.Find("Root_Load").GetComponent<RectTransform>();

            WindowMask = transform.Find("WindowMask").GetComponent<RectTransform>();
            WindowMaskImage = WindowMask.GetComponent<OImage>();
            WindowMaskEvent = WindowMask.GetComponent<EventListener>();

            // The initial size comes from the RectTransform on the scaler's object, so a canvas
            // sized 1920x1080 gives every layer sizeDelta (1920, 1080).
            ScreenSize = CanvasScaler.transform.GetComponent<RectTransform>().sizeDelta;

            // Re-reads the same size whenever the scaler reports a screen change, so the layers
            // follow later size changes.
            CanvasScaler.OnScreenChange.Add(() =>
            {
                ScreenSize = CanvasScaler.transform.GetComponent<RectTransform>().sizeDelta;
            });
        }

        /// <summary>
        /// 获取画布上正确的坐标
        /// </summary>
        /// <param name="worldPos"></param>
        /// <returns></returns>
        public static Vector2 GetCanvasPos(Vector3 worldPos)
        {
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(I.Root, I.UICamera.WorldToScreenPoint(worldPos), I.UICamera, out pos);
            return pos;
        }
        public static Vector2 GetCanvasPos3D(Vector3 worldPos)
        {
            Vector2 pos;
            // Same mapping, but the screen point comes from Camera.main, the first enabled camera
            // tagged MainCamera, for objects in the 3D scene; the UI camera is still used for the
            // rectangle conversion.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(I.Root, Camera.main.WorldToScreenPoint(worldPos), I.UICamera, out pos);
            return pos;
        }
    }
}
