/*
 * Groups the text fields and bar images of the player stats panel so they can be assigned in the
 * Inspector; the class holds no logic, only public references.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public class UiPlayerStats
    {
        [SerializeField] public TMPro.TextMeshProUGUI playerName;
        [SerializeField] public TMPro.TextMeshProUGUI playerTitle;

        [SerializeField] public TMPro.TextMeshProUGUI coins;
        [SerializeField] public TMPro.TextMeshProUGUI level;
        [SerializeField] public TMPro.TextMeshProUGUI xpPoints;
        [SerializeField] public TMPro.TextMeshProUGUI health;
        [SerializeField] public TMPro.TextMeshProUGUI stamina;
        [SerializeField] public TMPro.TextMeshProUGUI poisoned;
        [SerializeField] public TMPro.TextMeshProUGUI hungry;
        [SerializeField] public TMPro.TextMeshProUGUI thirsty;
        [SerializeField] public TMPro.TextMeshProUGUI tired;
        [SerializeField] public TMPro.TextMeshProUGUI wellFed;
        [SerializeField] public TMPro.TextMeshProUGUI wellRested;
        /// <summary>
        /// statsList and _statsBars are arrays sized in the Inspector; nothing here ties their
        /// lengths or order together.
        /// </summary>
        [SerializeField] public TMPro.TextMeshProUGUI[] statsList;
        [SerializeField] public Image[] _statsBars;
    }
}
