/*
 * Drives one skill button, identified by uiSkillId, and forwards skill and star selection to the
 * player HUD. With a gamepad, clicking moves focus to the star button, enlarges the skill button
 * and pushes a gamepad window whose B handler is FocusSkill. FocusSkill restores size and focus
 * and removes the window again.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    /// <summary>
    /// Follows the skill data from the JSON file.
    /// Each skill can have up to 3 branches, with 2 skills each.
    /// The more you level the current branch, the more it unlocks a new one.
    /// </summary>
    public class UiSkillHandler : JokerBehaviour
    {
        /// <summary>
        /// Static, so every skill button shares this one window entry, and ClearWindowStack acts on
        /// it whichever button pushed it.
        /// </summary>
        private static MyScripts.GameCore.GamepadWindow.GamepadWindowActions gamepadWindow = new MyScripts.GameCore.GamepadWindow.GamepadWindowActions();

        [SerializeField] private PlayerHud playerHud;
        [SerializeField] private int uiSkillId;
        [SerializeField] private Image[] uiSkillStars;
        [SerializeField] private Button uiStarFocus;

        private RectTransform _rectTransform;
        private Button _skillButton;
        private Vector3 _originalScale;

        public static void ClearWindowStack()
        {
            gamepadWindow.RemoveFromStack();
        }

        public void Start()
        {
            _skillButton = GetComponent<Button>();
            _rectTransform = GetComponent<RectTransform>();
            // The scale is captured once here, so the enlargement in OnClickSkill and the reset in
            // FocusSkill both refer to the starting size.
            _originalScale = _rectTransform.localScale;
        }

        public void SelectSkill() {
            playerHud.SkillSelect(uiSkillId);
        }

        public void SelectStar(int idStar) {
            playerHud.SkillStarSelect(uiSkillId, idStar);
        }

        public void StarUnlock(int starLevel) {
            // starLevel indexes uiSkillStars directly, so 0 lights the first star.
            uiSkillStars[starLevel].color = Color.white;
        }

        public void PlayHighlight() {
            playerHud.GetAudioHighlight.Play();
        }

        public void OnClickSkill()
        {
            if (GameManager.Instance.IsAnyTutorialOpen) {
                return;
            }

            if (!GamepadPlatformSetter.UsingGamepad)
            {
                return;
            }

            uiStarFocus.Select();
            // A scale of (1,1,1) becomes (1.05,1.05,1.05) until FocusSkill resets it.
            _rectTransform.localScale = _originalScale * 1.05f;

            if (GamepadPlatformSetter.UsingGamepad)
            {
                gamepadWindow.AddToStack();
                gamepadWindow.BPressedEvent = FocusSkill;
            }
        }

        public void FocusSkill()
        {
            _rectTransform.localScale = _originalScale;
            _skillButton.Select();
            ClearWindowStack();
        }
    }
}
