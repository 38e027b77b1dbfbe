using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Tourists
{
    /// <summary>
    /// A place is free while touristArrayId is -1; only ResetPlace frees it again.
    /// </summary>
    public class TouristBeachPlace : JokerBehaviour
    {
        [Header("======== DATA")]
        [Tooltip("What is the tourist array ID in TouristManager that is using this place?")]
        [SerializeField, ReadOnly] private int touristArrayId = -1;
        
        [Header("======== GRAPHICS")]
        [Tooltip("Is this prop / beach place an Umbrella?")]
        [SerializeField] private bool isUmbrella;
        [Tooltip("Is this prop / beach place a beach chair?")]
        [SerializeField] private bool isBeachChair;
        [Tooltip("Is this prop / beach place a normal chair?")]
        [SerializeField] private bool isNormalChair;
        [Tooltip("Graphics of this beach place when there is a tourist using.")]
        [SerializeField] private GameObject graphicsInUse;
        [Tooltip("Graphics of this beach place when there is NO tourist using.")]
        [SerializeField] private GameObject graphicsNotInUse;
        [Tooltip("Position where the tourist graphics needs to stay")]
        [SerializeField] private Transform positionForGraphics;

        public bool IsUmbrella => isUmbrella;
        public bool IsBeachChair => isBeachChair;
        public bool IsNormalChair => isNormalChair;
        public Transform GetPositionForGraphics => positionForGraphics;


        /// <summary>
        /// Every place starts free and shows its not-in-use graphics.
        /// </summary>
        private void Start()
        {
            ResetPlace();
        }

        /// <summary>
        /// Used to start the beach place to it's initial state
        /// </summary>
        public void ResetPlace()
        {
            touristArrayId = -1;
            
            // Hiding the in-use graphics here keeps the free state and the visuals matching after
            // a reset.
            GraphicsToggle(false);
        }

        /// <summary>
        /// Used to enable / disable the beach place graphics
        /// </summary>
        /// <param name="showGraphics">True to show graphics, false for disable</param>
        public void GraphicsToggle(bool showGraphics)
        {
            // The two graphics objects are always set opposite, so exactly one of them is visible.
            graphicsInUse.SetActive(showGraphics);
            graphicsNotInUse.SetActive(!showGraphics);
        }

        /// <summary>
        /// Used to set the tId of the tourist using this beach place
        /// </summary>
        /// <param name="tId">ID of the tourist using this beach place</param>
        public bool TryToAddTouristIn(int tId)
        {
            // Verify that the beach place does not have a tourist
            if (touristArrayId != -1)
            {
                // if there is a tourist, don't change to the new id and return
                return false;
            }
            
            // If there is not a tourist assign the new id
            touristArrayId = tId;

            // Return true to confirm that the beach place was changed to the new id
            return true;
        }
    }
}
