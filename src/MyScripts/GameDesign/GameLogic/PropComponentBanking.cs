/*
 * Lights the ATM's material emission while it is in use, either when local code calls SetUsing or
 * when the sibling InteractionHandler reports someone using it after a GameManager busy event for
 * this prop's owned id.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentBanking : MonoBehaviour {
        [Tooltip("We will get the material here and change the effect when the ATM is in use.")]
        [SerializeField] private MeshRenderer _meshRenderer;
        private InteractionHandler propScript;
        private Material _material;
        private bool _inUse;
        
        #region Events

        private void OnDestroy()
        { GameManager.OnPropIsBusy -= OnPropIsBusy; }

        private void Start()
        {
            Prepare();

            GameManager.OnPropIsBusy += OnPropIsBusy;
        }

        private void OnPropIsBusy(int propOwnedId, bool isBusy)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }

            propScript.SetLocalPlayerUsing(isBusy);
            UpdateStatus();
        }
        
        #endregion
        
        #region Functions

        private void Prepare()
        {
            propScript = GetComponent<InteractionHandler>();
            // Reading .material gives this renderer its own material instance, so toggling
            // emission affects only this ATM.
            _material = _meshRenderer.material;
        }

        public void SetUsing(bool toggle)
        {
            _inUse = toggle;
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // Emission stays on if either the local flag or the handler says the prop is in use,
            // and turns off only when both are false.
            if (_inUse || propScript.IsSomeoneUsingProp())
            { _material.EnableKeyword("_EMISSION"); }
            
            else
            { _material.DisableKeyword("_EMISSION"); }
        }

        #endregion
    }
}
