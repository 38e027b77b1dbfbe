/*
 * Keeps a bed's busy state in step across the network: BedUsingToggle broadcasts it in
 * multiplayer, and each bed that receives GameManager's busy event applies it only when the owned
 * id is its own.
 */
using UnityEngine;
using MyScripts.GameCore;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentBed : JokerBehaviour {
        private InteractionHandler propScript;

        private void OnDestroy()
        { GameManager.OnPropIsBusy -= OnBedBusyCheck; }

        private void Start()
        {
            GameManager.OnPropIsBusy += OnBedBusyCheck;
            propScript = GetComponent<InteractionHandler>();
        }

        private void OnBedBusyCheck(int propOwnedId, bool isOpen)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }
            
            // toggle this prop to be asked by the player to open
            propScript.SetLocalPlayerUsing(isOpen);
        }
        
        public void BedUsingToggle(bool toggle, bool castOnline)
        {
            // In single player the call does nothing, and with castOnline false it sends nothing
            // either.
            if (!IsMultiplayer)
            {
                return;
            }

            if (castOnline)
            { GameManager.Instance.Online_PropIsBusy(propScript.GetOwnedIdOrSceneryId, toggle); }
        }
    }
}
