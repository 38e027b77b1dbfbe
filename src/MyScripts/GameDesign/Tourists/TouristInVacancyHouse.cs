/*
 * Gives each tourist a random look once at Start. RandomizeAppearance rolls one index per
 * appearance slot, and SetAppearance applies the skin, shirt and hair textures and switches on at
 * most one hat, glasses, hair mesh, beard and misc object. A blink routine swaps the face
 * material's _BaseMap texture between the normal and closed frames on timers. A temporary face
 * timer takes priority over blinking.
 */
using JetBrains.Annotations;
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace MyScripts.GameDesign.Tourists
{
    public class TouristInVacancyHouse : MonoBehaviour
    {
        [Header("======== GRAPHICS")]
        [SerializeField]
        private SkinnedMeshRenderer faceRenderer;
        [SerializeField] private SkinnedMeshRenderer graphics_Body;
        [SerializeField] private SkinnedMeshRenderer graphics_Shirt;
        /// <summary>
        /// SetAppearance switches on only an index above 0, so a rolled 0 means no hat and entry 0
        /// may be left null.
        /// </summary>
        [Tooltip("Hats can have first array entry as null / empty.")]
        [SerializeField]
        private GameObject[] graphics_Hat;
        [Tooltip("Glasses can have first array entry as null / empty.")]
        [SerializeField]
        private GameObject[] graphics_Glasses;
        /// <summary>
        /// Unlike hats, any rolled index including 0 is switched on, so a tourist with a non-empty
        /// array always shows one hair mesh.
        /// </summary>
        [SerializeField] private SkinnedMeshRenderer[] graphics_Hair;
        /// <summary>
        /// As with hats, a rolled 0 means no beard, so entry 0 may be null.
        /// </summary>
        [Tooltip("Glasses can have first array entry as null / empty.")]
        [SerializeField]
        private SkinnedMeshRenderer[] graphics_Beard;
        [SerializeField] private GameObject[] graphics_MiscObjects;
        
        [SerializeField] private Texture[] randomSkins;
        [SerializeField] private Texture[] randomShirts;
        /// <summary>
        /// One texture from this array is picked per tourist and put on every hair and beard
        /// renderer, so hair and beard always match.
        /// </summary>
        [SerializeField] private Texture[] randomHair;
        /// <summary>
        /// Indexed by casting a FaceTextureOrder value to int, so each entry's position must match
        /// its enum value.
        /// </summary>
        [Tooltip("Order should be the same for all NPCs, check enum ")]
        [SerializeField] private Texture[] faceTextures;
        
        [SerializeField] 
        private bool blinkingEnabled;
        /// <summary>
        /// Seconds left in the current blink phase.
        /// </summary>
        [SerializeField][ReadOnly] 
        private float blinkingTimer;
        /// <summary>
        /// Current blink phase. It toggles between Normal and Closed each time blinkingTimer runs
        /// out.
        /// </summary>
        [SerializeField][ReadOnly] private FaceTextureOrder blinkOrder;


        private Transform myTransform;
        private Animator myAnimator;

        /// <summary>
        /// While positive, blinking is suspended. When it counts down to zero the face is reset to
        /// Normal.
        /// </summary>
        private float faceTemporaryTimer;
        private bool visualRandomized;

        /// <summary>
        /// Cached shader property id, so setting the texture avoids a string lookup on every face
        /// change.
        /// </summary>
        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");

        // Start is called before the first frame update
        private void Start()
        {
            RandomizeAppearance();
        }

        /// <summary>
        /// Per-frame face step. A running temporary timer returns early every frame, so no blink
        /// can overwrite the temporary face until it expires.
        /// </summary>
        private void HandleBlinkingAnimation()
        {
            if (faceTemporaryTimer > 0f)
            {
                faceTemporaryTimer -= Time.deltaTime;
                
                if (faceTemporaryTimer <= 0)
                {
                    ChangeFaceGraphic(FaceTextureOrder.Normal);
                }
                
                return;
            }

            if (!blinkingEnabled)
            {
                return;
            }

            blinkingTimer -= Time.deltaTime;

            if (blinkingTimer <= 0)
            {
                // Cycle: Normal switches to Closed for 0.2 s, and Closed switches back to Normal
                // for Random.Range(2, 5) seconds. That int overload excludes 5, so the eyes stay
                // open for 2, 3 or 4 s.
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


        private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            // Renderer.material gives this renderer its own material instance, so swapping the
            // face does not change other tourists sharing the asset.
            faceRenderer.material.SetTexture(ShaderBaseMap, faceTextures[(int)textureOrder]);
        }

        private void RandomizeAppearance()
        {
            // Slots: 0 skin, 1 hat, 2 glasses, 3 hair texture, 4 hair mesh, 5 beard, 6 shirt, 7
            // misc. The int Random.Range excludes its maximum, so each roll is a valid index into
            // its array.
            int[] apptRndArray = new int[8];
            apptRndArray[0] = Random.Range(0, randomSkins.Length);
            apptRndArray[1] = Random.Range(0, graphics_Hat.Length);
            apptRndArray[2] = Random.Range(0, graphics_Glasses.Length);
            apptRndArray[3] = Random.Range(0, randomHair.Length);
            apptRndArray[4] = Random.Range(0, graphics_Hair.Length);
            apptRndArray[5] = Random.Range(0, graphics_Beard.Length);
            apptRndArray[6] = Random.Range(0, randomShirts.Length);
            apptRndArray[7] = Random.Range(0, graphics_MiscObjects.Length);

            SetAppearance(apptRndArray);
        }

        private void SetAppearance(int[] appearanceRndArray)
        {
            graphics_Body.material.mainTexture = randomSkins[appearanceRndArray[0]];

            // Everything is switched off first so that only the rolled entry ends up visible. Null
            // entries, such as an empty slot 0, are skipped.
            for (int i = 0; i < graphics_Hat.Length; i++)
            {
                if (graphics_Hat[i] !=null)
                {
                    graphics_Hat[i].SetActive(false);
                }
            }
            // Index 0 is the no-hat choice. For example, with three entries and a null first
            // entry, there is a one in three chance of no hat.
            if (appearanceRndArray[1] > 0)
            {
                graphics_Hat[appearanceRndArray[1]].SetActive(true);
            }

            for (int i = 0; i < graphics_Glasses.Length; i++)
            {
                if (graphics_Glasses[i] !=null)
                {
                    graphics_Glasses[i].SetActive(false);
                }
            }
            if (appearanceRndArray[2] > 0)
            {
                graphics_Glasses[appearanceRndArray[2]].SetActive(true);
            }

            // Every hair renderer, inactive ones included, gets the same rolled texture, so
            // whichever mesh is enabled below shows it.
            for (int i = 0; i < graphics_Hair.Length; i++)
            {
                if (graphics_Hair[i] !=null)
                {
                    graphics_Hair[i].gameObject.SetActive(false);
                    graphics_Hair[i].material.mainTexture = randomHair[appearanceRndArray[3]];
                }
            }
            // Hair has no none option: index 0 is a real hairstyle and is activated too.
            if (graphics_Hair.Length > 0)
            {
                graphics_Hair[appearanceRndArray[4]].gameObject.SetActive(true);
            }

            for (int i = 0; i < graphics_Beard.Length; i++)
            {
                if (graphics_Beard[i] !=null)
                {
                    graphics_Beard[i].gameObject.SetActive(false);
                    // Beards reuse the hair texture roll from slot 3 rather than a roll of their
                    // own.
                    graphics_Beard[i].material.mainTexture = randomHair[appearanceRndArray[3]];
                }
            }
            // A rolled 0 leaves every beard off, and the Length check skips tourists with no beard
            // meshes.
            if (graphics_Beard.Length > 0 && appearanceRndArray[5] > 0)
            {
                graphics_Beard[appearanceRndArray[5]].gameObject.SetActive(true);
            }
            
            graphics_Shirt.material.mainTexture = randomShirts[appearanceRndArray[6]];
            
            for (int i = 0; i < graphics_MiscObjects.Length; i++)
            {
                if (graphics_MiscObjects[i] !=null)
                {
                    graphics_MiscObjects[i].SetActive(false);
                }
            }
            // Same rule as beards: index 0 or an empty array leaves all misc objects hidden.
            if (graphics_MiscObjects.Length > 0 && appearanceRndArray[7] > 0)
            {
                graphics_MiscObjects[appearanceRndArray[7]].SetActive(true);
            }
        }
    }
}
