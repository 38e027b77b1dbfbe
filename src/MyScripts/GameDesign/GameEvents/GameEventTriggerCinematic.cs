/*
 * Acts as a one-shot trigger during a running event. When an object tagged Player enters it, the
 * trigger disables the wedding HUD, asks the HUD to confirm finishing, and then destroys itself.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventTriggerCinematic : JokerBehaviour
    {
        private void OnTriggerEnter(Collider collided)
        {
            if (!collided.CompareTag("Player")) { return; }
            
            if (GameEventsManager.Instance.IsEventRunning)
            {
                GameManager.Instance.GetPlayerHud.Wedding_DisableHud();
                GameManager.Instance.GetPlayerHud.GameEventConfirmFinish();
                Destroy(gameObject);
            }
        }
    }
}
