/*
 * Places a target panel next to the mouse cursor each frame, offset by a percentage of the screen
 * size. The offset is mirrored to the cursor's other side when the cursor is in the right or
 * bottom half. With a gamepad active, this object's own local position is reset to where it
 * started.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    public class UiWindowFollow : JokerBehaviour
    {
        [SerializeField] private TMPro.TextMeshProUGUI _textCoords;
        [SerializeField] private RectTransform _targetToFollow;
        [SerializeField] private Vector3 _offSetPercentage = new Vector3(13, -16, 0);

        private Vector3 _resultPos;
        private const float baseScreenWidth = 1920f;
        private const float baseScreenHeight = 1080f;

        private RectTransform _myRectTransform;
        private Vector3 _originalPos;
           
        private void OnEnable()
        {
            // The rect and its starting position are captured only on the first enable, so later
            // enables keep that first position.
            if (_myRectTransform != null)
            {
                return;
            }

            _myRectTransform = GetComponent<RectTransform>();
            _originalPos = _myRectTransform.localPosition;
        }

        private void Update()
        {
            FollowWindow();
        }

        private void FollowWindow()
        {
            if(!Application.isFocused) { 
                // Cursor is outside the window, do not update anything
                return;
            }

            if(IsGamePadActive) {
                // reset real quick if idling with controller
                _myRectTransform.localPosition = _originalPos;
                return;
            }

            Vector3 SPACE = Input.mousePosition;

            // For the default (13,-16) on a 1920x1080 screen the offset is (249.6,-172.8), right
            // of and below the cursor.
            _resultPos = new Vector3((Screen.width * (_offSetPercentage.x/100)), (Screen.height * (_offSetPercentage.y / 100f)), 0);

            // sets to the left
            if(SPACE.x > Screen.width / 2) {
                // Moves left by the target's width scaled against a 1920 base: a 300-wide target
                // on a 1920 screen gives 249.6-300=-50.4.
                _resultPos = new Vector3(_resultPos.x - (_targetToFollow.sizeDelta.x * (Screen.width * 100 / baseScreenWidth / 100f)), _resultPos.y, _resultPos.z);
            }

            // sets to the top
            if (SPACE.y < Screen.height / 2)
            {
                // Unity's mouse y starts at the bottom, so in the lower half the panel moves up by
                // its scaled height.
                _resultPos = new Vector3(_resultPos.x, _resultPos.y + (_targetToFollow.sizeDelta.y * (Screen.height * 100 / baseScreenHeight / 100f)), _resultPos.z);
            }

            Vector3 resultPos = SPACE + _resultPos;

            _targetToFollow.position = resultPos;
        }

    }
}
