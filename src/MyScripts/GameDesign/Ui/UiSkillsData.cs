/*
 * Groups the skill panel's references for the Inspector: skill buttons, their experience bars and
 * progress texts, and the level and description fields of the detail view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public class UiSkillsData 
    {
        [Header("======== DETAILS")]
        [SerializeField] public UiSkillHandler[] skillHandlers;
        [SerializeField] public Image[] skillXpBars;
        [SerializeField] public TMPro.TextMeshProUGUI[] skillXpProgress;
        [SerializeField] public TMPro.TextMeshProUGUI skillDetailLevel;
        [SerializeField] public TMPro.TextMeshProUGUI skillDetailDescription;
    }
}
