/*
 * Animates a character's blink by swapping the base-map texture of one face material between the
 * open and closed textures of a FaceType. Start picks the material: for the player, the second
 * renderer when the saved gender is 1. Update then counts a timer down, holding the eyes closed
 * for 0.2 s and open for a random 2 to 4 s. For the player, blinking pauses while CharacterHandler
 * has it disabled or the character has fainted, and the face index comes from saved character
 * data. Other characters always use the first FaceType.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    /*
     * This script just handle the blinking animation of the character(s).
     */
    public class CharacterFaceHandler : MonoBehaviour
    {
        [Header("======== PLAYER SETUP")]
        [SerializeField] private CharacterHandler _characterHandler;
        
        [Tooltip("Set this to use it as a custom blink vfx.")]
        [SerializeField] private bool _isNotPlayer;

        [Header("======== NORMAL SETUP")]
        [Tooltip("Main character face.")]
        [SerializeField] private SkinnedMeshRenderer _faceRenderer;
        
        [Tooltip("This should be used by the player only, for the female character.")]
        [SerializeField] private SkinnedMeshRenderer _faceRenderer2;
        
        [Tooltip("Types of faces and textures.")]
        [SerializeField] private FaceType[] _faceTypes;

        [SerializeField, ReadOnly] private float blinkingTimer;
        [SerializeField, ReadOnly] private FaceTextureOrder blinkOrder;
        
        /// <summary>
        /// Caches the shader property id so each texture swap avoids a string lookup.
        /// </summary>
        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");

        private Material _faceChosen;
        private PlayerManager _playerManager;

        private void Start()
        {
            _playerManager = PlayerManager.Instance;
            if (_playerManager != null && !_isNotPlayer)
            {
                _faceChosen = PlayerManager.Instance.GetSavedDataPlayer.GetCharacterData.GetGender == 1
                    ? _faceRenderer2.material
                    : _faceRenderer.material;
            }
            else
            {
                _faceChosen = _faceRenderer.material;
            }
        }

        private void Update()
        {
            HandleBlinkingAnimation();
        }

        private void HandleBlinkingAnimation()
        {
            // Non-player faces skip these checks and blink regardless of CharacterHandler state.
            if (!_isNotPlayer)
            {
                if (!_characterHandler.IsBlinkingEnabled ||
                    _characterHandler.GetMyInteraction == CharacterInteraction.Fainted)
                {
                    return;
                }
            }
            
            blinkingTimer -= Time.deltaTime;
            if (blinkingTimer <= 0)
            {
                if (blinkOrder == FaceTextureOrder.Normal)
                {
                    blinkOrder = FaceTextureOrder.Closed;
                    blinkingTimer = 0.2f;
                }
                else
                {
                    blinkOrder = FaceTextureOrder.Normal;
                    // The integer overload of Random.Range excludes its upper bound, so the open
                    // time is 2, 3 or 4 seconds.
                    blinkingTimer = Random.Range(2, 5);
                }
                ChangeFaceGraphic(blinkOrder);
            }
        }

        public void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            // Without a PlayerManager the texture never changes, for non-player faces as well. The
            // timer still alternates.
            if (_playerManager == null)
            {
                return;
            }
            
            if (!_isNotPlayer)
            {
                var faceType = PlayerManager.Instance.GetSavedDataPlayer.GetCharacterData.GetFaceType;
                // The saved face type indexes _faceTypes, and the blink order indexes that type's
                // FaceTextures, so both arrays must be long enough.
                _faceChosen.SetTexture(ShaderBaseMap,  _faceTypes[faceType].FaceTextures[(int)textureOrder]);
            }
            else
            {
                _faceChosen.SetTexture(ShaderBaseMap, _faceTypes[0].FaceTextures[(int)textureOrder]);
            }
        }
    }
}
