/*
 * Shifts every grandchild of this object 1000 units left in local space, once at start; the direct
 * children keep their positions.
 */
using UnityEngine;

public class AddPos : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Transform _childTabPage = gameObject.transform.GetChild(i);
            for (int n = 0; n < _childTabPage.transform.childCount; n++)
            {
                Transform _childItem = _childTabPage.transform.GetChild(n);
                // Only x changes and y and z are copied, so a grandchild at (20, 5, 0) ends at
                // (-980, 5, 0).
                _childItem.transform.localPosition = new Vector3(_childItem.transform.localPosition.x - 1000, _childItem.transform.localPosition.y, _childItem.transform.localPosition.z);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
