/*
 * Groups per-row arrays of the staff list for the Inspector: row object, name, salary, role,
 * dropdown and fire button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public class UiStaffData
    {
        public GameObject[] StaffObj;
        public TMPro.TextMeshProUGUI[] StaffName;
        public TMPro.TextMeshProUGUI[] StaffSalary;
        public TMPro.TextMeshProUGUI[] StaffRole;
        public TMPro.TMP_Dropdown[] StaffDropdown;
        public Button[] StaffFireButton;
    }
}
