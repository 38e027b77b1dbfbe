/*
 * Sits on a thrown bait and passes its trigger contacts to FishingPlayerHandler while the bait is
 * flagged as sent. An object tagged Water starts the in-water phase, with a splash sound and
 * effect; any other trigger hides the bait. FishBite shows the fish-fighting effect, and
 * BaitSentToggle hides it again whenever the flag changes.
 */
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Fishing
{
    public class FishingBaitHandler : MonoBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private FishingPlayerHandler _fishingPlayerHandler;
        [SerializeField] private AudioSource _waterSplash;
        [SerializeField] private GameObject _fishFightingVfx;
        
        
        [Header("======== RUN TIME")]
        [SerializeField][ReadOnly] private bool _baitSent;

        private void OnTriggerEnter(Collider other)
        {
            // FishingPlayerHandler clears this flag in DisableAllBaits, so an idle bait ignores
            // triggers.
            if (!_baitSent) return;
            
            if (other.CompareTag("Water"))
            {
                _fishingPlayerHandler.TouchWaterSuccess();
                _waterSplash.Play();
                VfxSystem.Instance.CallVFx(VfxId.VFx_WaterSplash, transform.position, Quaternion.identity);
            }
            else
            {
                // Hiding the bait means TouchWaterSuccess is never called, so the player handler's
                // throw timer ends the attempt.
                gameObject.SetActive(false);
            }
        }

        public void BaitSentToggle(bool toggle)
        {
            _baitSent = toggle;
            _fishFightingVfx.SetActive(false);
        }

        public void FishBite()
        {
            _fishFightingVfx.SetActive(true);
            VfxSystem.Instance.CallVFx(VfxId.VFx_WaterSplash, transform.position, Quaternion.identity);
        }
    }
}
