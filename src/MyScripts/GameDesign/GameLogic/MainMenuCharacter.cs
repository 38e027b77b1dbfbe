/*
 * Animates a main-menu character's face by swapping the base texture on its face renderer, and
 * drives the character's "selected" animator flag. Update runs a two-state blink timer and pushes
 * the texture that matches each eye state. SetFaceType changes the face set and re-applies the
 * last shown state, so the change appears at once.
 */
using MyScripts.GameDesign.Characters;
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.Serialization;

namespace MyScripts.GameDesign.GameLogic
{
    public class MainMenuCharacter : MonoBehaviour
    {
        // Constants
        static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");
        static readonly int animSelected = Animator.StringToHash("selected");

        // Setup
        [Tooltip("Types of faces and textures.")]
        [SerializeField] private FaceType[] _faceTypes; 
        [SerializeField]private SkinnedMeshRenderer faceRenderer;
        [SerializeField] private int _faceTypeSelected;

        // Blink Animation
        private float blinkingTimer;
        private FaceTextureOrder blinkOrder;

        // Pusling Animation
        [SerializeField] private Animator myAnimator;
        
        /// <summary>
        /// Kept so SetFaceType can redraw the current eye state with the new face set instead of
        /// waiting for the next blink.
        /// </summary>
        private FaceTextureOrder _lastFaceOrder;

        private void Start()
        {
            if (myAnimator == null)
            {
                myAnimator = GetComponent<Animator>();
            }
        }

        private void Update()
        {
            HandleBlinkingAnimation();
        }

        public void FinishedInteraction()
        {
        }

        // Blinking Animation
        private void HandleBlinkingAnimation()
        {
            blinkingTimer -= Time.deltaTime;
            // Two-state cycle: the eyes stay closed for 0.2 s and open for 2, 3 or 4 s, because
            // the integer Random.Range excludes its upper bound. The timer starts at 0, so the
            // state flips on the very first frame.
            if (blinkingTimer <= 0)
            {
                if (blinkOrder == FaceTextureOrder.Normal)
                {
                    blinkOrder = FaceTextureOrder.Closed;
                    blinkingTimer = .2f;
                }
                else
                {
                    blinkOrder = FaceTextureOrder.Normal;
                    blinkingTimer = Random.Range(2, 5);
                }
                ChangeFaceGraphic(blinkOrder);
            }
        }

        // Show in the model the graphics order
        private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            // The enum's integer value is the index into the selected face set's texture list, so
            // FaceTextures needs an entry for every FaceTextureOrder value used here, and
            // _faceTypeSelected must stay within _faceTypes.
            faceRenderer.material.SetTexture(ShaderBaseMap, _faceTypes[_faceTypeSelected].FaceTextures[(int) textureOrder]);
            _lastFaceOrder = textureOrder;
        }

        ///<Summary>
        /// Toggles the selected boolean to true or false.
        ///</Summary>
        public void Selected(bool toggle)
        {
            myAnimator.SetBool(animSelected, toggle);
        }

        public void SetFaceType(int newType)
        {
            _faceTypeSelected = newType;
            ChangeFaceGraphic(_lastFaceOrder);
        }
    }
}
