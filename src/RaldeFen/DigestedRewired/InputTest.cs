/*
 * Debug harness that polls one Rewired player every frame and logs each listed button on the frame
 * it is pressed. It also logs each listed axis while its value is not zero. Within a frame the
 * groups are checked as navigation, shortcuts, character, then system, so log lines follow that
 * order.
 */
using Rewired;
using UnityEngine;

namespace RaldeFen.DigestedRewired
{
    public class InputTest : MonoBehaviour
    {
        /// <summary>
        /// Index passed to ReInput.players.GetPlayer; change it in the inspector to watch another
        /// player.
        /// </summary>
        public int PlayerIndex = 0;

        private void Update()
        {
            CheckUINavigationInput();
            CheckUIShortcutsInput();
            CheckCharacterInput();
            CheckSystemInput();
        }

        private void CheckSystemInput()
        {
            TestButton("Pause");
        }

        private void CheckCharacterInput()
        {
            TestAxis("Horizontal");
            TestAxis("Vertical");
            TestButton("Run");
            TestButton("Interaction");
            TestButton("Jump");
            TestButton("Defense");
            TestButton("Action");
            TestButton("Flashlight");
        }

        private void CheckUIShortcutsInput()
        {
            TestButton("Quickslot1");
            TestButton("Quickslot2");
            TestButton("Quickslot3");
            TestButton("Quickslot4");
            TestButton("Quickslot5");
            TestButton("Quickslot6");
            TestButton("Quickslot7");
            TestButton("Quickslot8");
            TestButton("Quickslot9");
            TestButton("Creation Menu");
            TestButton("Quests");
            TestButton("Stats");
            TestButton("Inventory");
            TestButton("Skills");
            TestButton("Messages");
            TestButton("Map");
            TestButton("Calendar");
            TestButton("Diary");
            TestButton("Relationships");
            TestButton("Finance");
            TestButton("PreviousWindowNavigation");
            TestButton("NextWindowNavigation");
            TestButton("IngameMenu");
        }

        private void CheckUINavigationInput()
        {
            TestAxis("UIHorizontal");
            TestAxis("UIVertical");
            // Action names are matched exactly, spaces and slash included, so each must equal the
            // Rewired action name.
            TestButton("UI Confirm");
            TestButton("UICancel/Back");
        }

        private void TestButton(string action)
        {
            // GetButtonDown is true only on the frame the press starts, so holding a button logs
            // once.
            if (ReInput.players.GetPlayer(PlayerIndex).GetButtonDown(action))
            {
                Debug.Log($"GetButtonDown {action}");
            }
        }

        private void TestAxis(string axisName)
        {
            // An exact zero is skipped, so a centered axis stays silent; the value is read a
            // second time for the message.
            if (ReInput.players.GetPlayer(PlayerIndex).GetAxis(axisName) != 0)
            {
                Debug.Log($"GetAxis {axisName} {ReInput.players.GetPlayer(PlayerIndex).GetAxis(axisName).ToString()}");
            }
        }
    }
}
