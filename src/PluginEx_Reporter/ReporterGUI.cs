/*
 * Hands each OnGUI pass to the Reporter on the same GameObject, and asks SUI to open a mask when
 * enabled and close it when destroyed, skipping either call if SUI or the callback is missing.
 */
using SYSALIN;
using UnityEngine;

namespace PluginEx_Reporter
{
    public class ReporterGUI : MonoBehaviour
    {
        Reporter reporter;

        void Awake()
        {
            reporter = this.gameObject.GetComponent<Reporter>();
        }

        private void OnEnable()
        {
            if (SUI.I != null && SUI.I.F_MaskOpen != null)
                SUI.I.F_MaskOpen();
        }
        void OnDestroy()
        {
            if (SUI.I != null && SUI.I.F_MaskClose != null)
                SUI.I.F_MaskClose();
        }
        void OnGUI()
        {
            // reporter is only fetched in Awake, so the GameObject must carry a Reporter
            // component.
            reporter.OnGUIDraw();
        }
    }
}
