// Stand-in for Rewired.Integration.UnityUI.RewiredEventSystem: Unity UI's event system, as the Rewired integration ships it,
// with its input module's submit: player 0's UI Confirm pressed down submits the selected button or toggle.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired.Integration.UnityUI
{
    public class RewiredEventSystem : EventSystem
    {
        private void Update()
        {
            GameObject selected = currentSelectedGameObject;
            if (current != this || selected == null || !ReInput.isReady || !ReInput.players.GetPlayer(0).GetButtonDown("UI Confirm")) return;
            selected.GetComponent<Button>()?.OnSubmit(new BaseEventData(this));
            selected.GetComponent<Toggle>()?.OnSubmit(new BaseEventData(this));
        }
    }
}
