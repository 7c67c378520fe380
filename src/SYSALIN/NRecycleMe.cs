/*
 * Pools GameObjects by name and returns them to the pool on a timer. GetNew hands back a pooled
 * instance, reactivated at the given position and rotation, or instantiates the prefab, looks up
 * each trail material's shader again by name through Shader.Find, and makes sure it has an
 * NObjData component. Each time an object carrying this component is enabled, a coroutine waits
 * _delayTime seconds, then hides the object, moves it under the shared "__CG_Temp_Recycle" holder
 * and adds it to the list keyed by its name without "(Clone)". SetTime bumps _key_RecycleID so
 * that waits started earlier end without recycling.
 */
using System.Collections;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 自动回收,在给定时间内使用时间的回收
    /// </summary>
    public class NRecycleMe : MonoBehaviour
    {
        public static Transform _temp;
        public static Dictionary<string, List<GameObject>> _data;
        public float _delayTime = 3;
        private int _key_RecycleID;
        private GameObject _g;

        /// <summary>
        /// Forgets the holder and empties the pool lists without destroying the pooled objects.
        /// </summary>
        public static void Dispose()
        {
            _temp = null;
            if (_data != null)
            {
                _data.Clear();
            }
        }
        public static GameObject GetNew(GameObject e, string name, Vector3 pos, Quaternion qua)
        {
            if (_data == null)
                _data = new Dictionary<string, List<GameObject>>();
            // name must equal the pooled object's name with "(Clone)" removed, as RecycleMe stores
            // it, or every call instantiates a new object.
            if (_data.ContainsKey(name))
            {
                var list = _data[name];
                if (list.Count > 0)
                {
                    var newObj = list[0];
                    list.RemoveAt(0);
                    // A pooled entry that was destroyed elsewhere is removed from the list, and
                    // the call returns null instead of instantiating a replacement.
                    if (newObj == null || newObj.transform == null)
                    {
                        return null;
                    }
                    newObj.transform.position = pos;
                    newObj.transform.rotation = qua;
                    newObj.SetActive(true);
                    return newObj;
                }
            }
            var obj = GameObject.Instantiate(e, pos, qua);
            var trails = obj.GetComponentsInChildren<TrailRenderer_Base>();
            foreach (var item in trails)
            {
                var mat = item.TrailData.TrailMaterial;
                if (mat != null)
                {
                    mat.shader = Shader.Find(mat.shader.name);
                }
            }
            var data = obj.GetComponent<NObjData>();
            if (data == null)
            {
                data = obj.AddComponent<NObjData>();
            }
            return obj;
        }

        public IEnumerator AddNew()
        {
            // RecycleMe uses _data without creating it, so it is created here before the wait.
            if (_data == null)
                _data = new Dictionary<string, List<GameObject>>();
            // The coroutine captures the current generation. For example, it captures 0, SetTime
            // makes the field 1, and this wait then ends silently while the newer one recycles.
            int key = _key_RecycleID;
            yield return new WaitForSeconds(_delayTime);
            if (key != _key_RecycleID)
                yield break;
            RecycleMe();
        }
        /// <summary>
        /// 回收：隐藏，放到公共节点下，按名称（去掉 "(Clone)"）存入对象池
        /// </summary>
        public void RecycleMe()
        {
            // worldPositionStays false keeps the local position and rotation values when the
            // object moves under the holder.
            _g.SetActive(false);
            _g.transform.SetParent(_temp, false);
            string name = _g.name.Replace("(Clone)", string.Empty);
            List<GameObject> list;
            if (!_data.TryGetValue(name, out list))
            {
                list = new List<GameObject>();
                _data.Add(name, list);
            }
            list.Add(_g);
        }
        void Awake()
        {
            _g = gameObject;
            // The holder is created once and shared by all instances. After Dispose nulls it, the
            // next Awake makes a new one.
            if (_temp == null)
            {
                _temp = (new GameObject("__CG_Temp_Recycle")).transform;
            }
        }
        private void OnEnable()
        {
            StartCoroutine(AddNew());
        }
        public void SetTime(float time)
        {
            _key_RecycleID++;
            _delayTime = time;
            // An inactive object gets no coroutine now. OnEnable starts one later with the new
            // delay.
            if (_g == null || !_g.activeSelf)
            {
                return;
            }
            StartCoroutine(AddNew());
        }
    }
}
