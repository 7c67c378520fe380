using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 对象数据（对象池中的特效都带此组件）
    /// </summary>
    public class NObjData : MonoBehaviour
    {
    }
}
