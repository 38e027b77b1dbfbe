/*
 * Shows one NPC button in a relationship list: either a cover or the NPC's name and percentage.
 * Its highlight turns the percentage, heart and character box on or off together.
 */
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiNpcRelationshipBtn : JokerBehaviour
    {
        [SerializeField] private Button uiNpcButton;
        [SerializeField] GameObject uiNpcInfo;
        [SerializeField] GameObject uiNpcCover;
        [SerializeField] private TMPro.TextMeshProUGUI uiNpcText;
        [SerializeField] private TMPro.TextMeshProUGUI uiNpcName;
        [Header("OnSelect Data")]
        [SerializeField] private GameObject heartImage;
        [SerializeField] private GameObject characterBox;
        [SerializeField] private AudioSource selectSound;

        public void ToggleNpcCover(bool toggle)
        {
            uiNpcCover.SetActive(toggle);
            uiNpcInfo.SetActive(!toggle);
            // Switching the cover also clears the highlight, so the button is left unhighlighted
            // either way.
            OnSelect(false);
        }

        public void SetNpcInformation(int status, string npcName) {
            // A status of 75 shows as "75%"; no range check is made.
            uiNpcText.text = status.ToString() + "%";
            uiNpcName.text = npcName;
        }

        public void OnSelect(bool selected) {
            // these are the highlight
            uiNpcText.gameObject.SetActive(selected);
            heartImage.SetActive(selected);
            characterBox.SetActive(selected);

            if(selected) {
                selectSound.Play();
            }
        }
    }
}
