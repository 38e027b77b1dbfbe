/*
 * Runs a milking stanchion that calls ready animals of one type, holds one animal at a time and
 * turns it into milk on request. Start subscribes to four GameManager events and OnDestroy removes
 * them. Each handler ignores events whose prop id differs from this prop's player-owned id. In
 * multiplayer the master client does the work: other clients forward search and milk requests
 * through GameManager's Online_ methods. The master broadcasts when an animal enters, and other
 * clients mirror that through isAnimalInside and the cow graphic.
 */
using MyScripts.Utilities;
using MyScripts.GameCore;
using System.Collections.Generic;
using UnityEngine;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.ItemSystem;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentMilking : JokerBehaviour
    {
        #region INSPECTOR

        [Header("======== SETUP")]
        [Tooltip("Animal ID to search to.")]
        [SerializeField] private AnimalIds animalToSearch;

        [Tooltip("Radius to search.")]
        [SerializeField] private float searchRadius = 14;

        [Tooltip("Max number of animals to call.")]
        [SerializeField] private int maxAnimalsToCallAround = 6;

        [Tooltip("Layer where animals are.")]
        [SerializeField] private LayerMask animalLayer;

        [Tooltip("Just a regular cow to show as graphics when there is one inside.")]
        [SerializeField] private GameObject cowGraphicToShowInside;

        [Tooltip("Item to create when the player interacts with the stanchion and all requirements are met.")]
        [SerializeField] private ItemData itemToCreate;

        [Header("======== ANIMAL INSIDE")]
        [SerializeField] private Transform animalSlotPosition;
        /// <summary>
        /// Set only in TryToAddToTheMilkingStanchion. The network event path updates isAnimalInside
        /// and the graphic but leaves this reference untouched.
        /// </summary>
        [SerializeField] [ReadOnly] private AnimalController animalInside;
        [Tooltip("There is a bool to make it work with online.")]
        [SerializeField] [ReadOnly] private bool isAnimalInside = false;

        private InteractionHandler propScript;
        private Transform myTransform;

        public InteractionHandler GetPropScript => propScript;
        public ItemData GetItemToCreate => itemToCreate;
        public bool IsAnimalInside => isAnimalInside;
        #endregion

        #region CORE
        private void OnDestroy()
        {
            // The handlers are removed here rather than in OnDisable, so a disabled stanchion
            // still reacts to events.
            GameManager.OnPropGoToMilkStanchion -= OnGoToMilkStanchion;
            GameManager.OnPropAnimalInMilkStanchion -= OnInsideMilkStanchion;
            GameManager.OnAnimalRemoveFromMilkStanchion -= OnRemoveFromMilkStanchion;
            GameManager.OnPropGetMilk -= OnGetMilk;
        }

        private void Start()
        {
            GameManager.OnPropGoToMilkStanchion += OnGoToMilkStanchion;
            GameManager.OnPropAnimalInMilkStanchion += OnInsideMilkStanchion;
            GameManager.OnAnimalRemoveFromMilkStanchion += OnRemoveFromMilkStanchion;
            GameManager.OnPropGetMilk += OnGetMilk;

            propScript = GetComponent<InteractionHandler>();
            myTransform = GetComponent<Transform>();
            cowGraphicToShowInside.SetActive(false);
        }
        #endregion

        #region MAIN CALLS

        /// <summary>
        /// Need to check if Prop IDs match
        /// </summary>
        /// <param name="propId"></param>
        private void OnGoToMilkStanchion(int propId) 
        {
            if (propScript.GetOwnedIdByPlayer != propId) return;
            // Passing false makes the receiving machine run the search itself instead of
            // forwarding it again.
            CheckAnimalsNearby(false);
        }

        private void OnInsideMilkStanchion(int propId, int animalUniqueId) 
        {
            if (propScript.GetOwnedIdByPlayer != propId) return;
            AnimalSetInMilkStanchion();
        }

        private void OnRemoveFromMilkStanchion(int animalUniqueId, int propId, Vector3 destination, bool consumeMilk)
        {
            if (propScript.GetOwnedIdByPlayer != propId) return;
            RemoveCowFromInside();
        }

        private void OnGetMilk(int propId)
        {
            if (propScript.GetOwnedIdByPlayer != propId) return;

            // Only the master client turns the request into milk; other machines ignore it.
            if (IsMasterClient)
            {
                ConsumeMilkFromCowAndRemove();
            }
        }
        #endregion

        #region MAIN METHODS
        private void Online_GoToMilkStanchion()
        {            
            GameManager.Instance.Online_PropGoToMilkStanchion(propScript.GetOwnedIdOrSceneryId);
        }

        private void Online_SetAnimalInside(int animalUniqueId)
        {
            GameManager.Instance.Online_PropAnimalIsInMilkStanchion(propScript.GetOwnedIdByPlayer, animalUniqueId);
        }

        private void Online_GetMilkFromAnimal()
        {
            GameManager.Instance.Online_PropGetMilk(propScript.GetOwnedIdByPlayer);
        }

        public void CheckAnimalsNearby(bool castOnline)
        {
            // In multiplayer, a non-master client hands a search that has castOnline set to the
            // master and stops; every other case searches locally.
            if (IsMultiplayer && !IsMasterClient && castOnline)
            {
                Online_GoToMilkStanchion();
                return;
            }

            // The list comes from GameManager for the whole animal type, and no distance test is
            // made here.
            List<AnimalController> animalsCreated = GameManager.Instance.Animal_GetAllAnimalsByType(animalToSearch);
            for (int i = 0; i < animalsCreated.Count; i++)
            {
                AnimalController animal = animalsCreated[i];
                // An animal is called only when its milk progress has reached 100, it has no
                // action and it is not busy. Every such animal is sent, though the stanchion holds
                // only one.
                if (animal.GetMyCreatureOwnedData.GetMilkProgress >= 100 && animal.GetAnimalAction == CreatureAction.None && !animal.GetAnimalIsBusy)
                {
                    animal.Action_GoingToMilkingStanchion(myTransform.position, this, true);
                }
            }
        }

        public bool TryToAddToTheMilkingStanchion(AnimalController animalScript)
        {
            // First come, first served: an animal arriving while another is inside gets false and
            // is not moved.
            if (animalInside == null)
            {
                animalInside = animalScript;
                // The animal is snapped to the slot before the stanchion shows itself as occupied.
                animalInside.transform.position = animalSlotPosition.position;

                AnimalSetInMilkStanchion();

                // Only the master announces the arrival, which other clients apply through
                // OnInsideMilkStanchion.
                if (IsMultiplayer && IsMasterClient)
                {
                    Online_SetAnimalInside(animalInside.GetMyCreatureOwnedData.GetAnimalUniqueId);
                }

                return true;
            }
            return false;
        }

        private void AnimalSetInMilkStanchion() 
        {
            isAnimalInside = true;
            cowGraphicToShowInside.SetActive(true);
            VfxSystem.Instance.CallVFx(VfxId.Soil, cowGraphicToShowInside.transform.position, Quaternion.identity, false);
        }

        public void RemoveCowFromInside()
        {
            isAnimalInside = false;
            cowGraphicToShowInside.SetActive(false);
            // Clearing both the flag and the reference lets the next TryToAddToTheMilkingStanchion
            // call accept a new animal.
            animalInside = null;
        }

        /// <summary>
        /// Cow is done, now empty the progress and convert to milk
        /// </summary>
        public void ConsumeMilkFromCowAndRemove()
        {
            // Non-master clients send the milk request to the master, which handles it in
            // OnGetMilk.
            if (IsMultiplayer && !IsMasterClient)
            {
                Online_GetMilkFromAnimal();
                return;
            }

            // Uses the animal reference held on this machine, which only
            // TryToAddToTheMilkingStanchion sets.
            animalInside.CowRemoveFromStanchion(true);
        }

        public bool IsThereAnAnimalInside()
        {
            return isAnimalInside;
        }

        #endregion
    }
}
