using UnityEngine;

/// <summary>
/// 延迟启动物体（初始物体没有显示）
/// </summary>
public class Delay : MonoBehaviour
{

    public float delayTime = 1f;
    // Use this for initialization
    void Start()
    {
        // Hides the object and its children, then shows them again after delayTime seconds.
        gameObject.SetActiveRecursively(false);
        Invoke("DelayFunc", delayTime);
    }

    private void DelayFunc()
    {
        gameObject.SetActiveRecursively(true);
    }
}
