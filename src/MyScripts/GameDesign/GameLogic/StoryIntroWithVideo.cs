/*
 * Plays an intro built from object groups chosen by the saved character's gender, then loads the
 * next scene. After a short delay, the music starts and only the matching group is enabled, while
 * a black overlay on loadingUi fades out. When videoLength runs out, or the cancel key cuts it to
 * half a second, the overlay fades back in and hides the groups. The music then fades, and the
 * scene load is invoked three seconds later.
 */
using MyScripts.GameCore;
using MyScripts.GameCore.CoreHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    public class StoryIntroWithVideo : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private float initialWaitTimer = 1f;
        /// <summary>
        /// Objects enabled only when the saved character is male; femaleVersion below works the
        /// same way for female.
        /// </summary>
        [SerializeField] private GameObject[] maleVersion;
        [SerializeField] private GameObject[] femaleVersion;
        /// <summary>
        /// Seconds of play after the initial delay before the outro starts; the cancel key cuts it
        /// to 0.5.
        /// </summary>
        [SerializeField] private float videoLength = 70f;
        [SerializeField] private string nextSceneName = "5-Map-Global";
        [SerializeField] private AudioSource music;
        [Tooltip("Prefab to load a new scene and create the fade in/out effect.")]
        [SerializeField] private GameObject loadingScreenPrefab;
        [SerializeField] private Image loadingUi;
        [SerializeField] private GameObject uiWindow;
        [SerializeField] private GameObject uiSkipText;

        #region DATA

        private float uiAlpha;
        /// <summary>
        /// Left at its default RGB of zero, so the overlay is black and only its alpha changes.
        /// </summary>
        private Color alphaColor;
        /// <summary>
        /// Working copy of the music volume, captured in Start and faded down once videoShouldStop
        /// is set.
        /// </summary>
        private float musicVolume;
        /// <summary>
        /// Set once, by the timer or the cancel key; it reverses the overlay fade and starts the
        /// music fade.
        /// </summary>
        private bool videoShouldStop;

        #endregion
        
        #region UNITY FUNCS
        private void Start()
        {
            uiWindow.SetActive(true);
            for (int i = 0; i < maleVersion.Length; i++)
            {
                maleVersion[i].SetActive(false);
            }
            for (int i = 0; i < femaleVersion.Length; i++)
            {
                femaleVersion[i].SetActive(false);
            }

            // At 0.2 per second, a start value of 1.2 takes six seconds to reach zero.
            uiAlpha = 1.2f;
            alphaColor.a = uiAlpha;
            loadingUi.color = alphaColor;
            musicVolume = music.volume;
        }
        
        private void Update()
        {
            if (initialWaitTimer > 0f)
            {
                initialWaitTimer -= Time.deltaTime;
                if (initialWaitTimer <= 0f)
                {
                    PrepareVideos();
                }
                
                // Returns on every waiting frame, including the one that calls PrepareVideos, so
                // fading starts on the next frame.
                return;
            }
            
            if (!videoShouldStop)
            {
                if (uiAlpha > 0f)
                {
                    uiAlpha -= Time.deltaTime * .2f;
                    if (uiAlpha < 0f) uiAlpha = 0f;
                }
            }
            else
            {
                if (uiAlpha < 1f)
                {
                    uiAlpha += Time.deltaTime * .3f;
                    // The groups are hidden only once the overlay passes full opacity, so the
                    // switch happens behind it.
                    if (uiAlpha > 1f)
                    {
                        uiAlpha = 1f;
                        for (int i = 0; i < maleVersion.Length; i++)
                        {
                            maleVersion[i].SetActive(false);
                        }
                        for (int i = 0; i < femaleVersion.Length; i++)
                        {
                            femaleVersion[i].SetActive(false);
                        }
                    }
                }
            }
            alphaColor.a = uiAlpha;
            loadingUi.color = alphaColor;

            // On cancel this branch still runs because videoLength was set to 0.5, so
            // StoryFinished follows half a second later and the scene loads about 3.5 seconds
            // after the key press.
            if (videoLength > 0f)
            {
                videoLength -= Time.deltaTime;
                if (videoLength <= 0f)
                {
                    videoShouldStop = true;
                    uiSkipText.SetActive(false);
                    StoryFinished();
                }
            }

            if (videoShouldStop)
            {
                if (musicVolume > 0f)
                {
                    // At 0.3 per second, a volume of 1 reaches zero in about 3.3 seconds, close to
                    // the three-second Invoke delay.
                    musicVolume -= Time.deltaTime * .3f;
                }

                music.volume = musicVolume;
            }

            // The videoShouldStop check keeps the key from resetting videoLength once the outro is
            // underway.
            if (KeyInputCancel && !videoShouldStop)
            {
                videoLength = 0.5f;
                videoShouldStop = true;
                uiSkipText.SetActive(false);
            }
        }
        #endregion
        
        #region METODOS
        private void PrepareVideos()
        {
            music.Play();

            for (int i = 0; i < maleVersion.Length; i++)
            {
                // Each group is set from the saved gender, so if it is neither value both groups
                // stay disabled.
                maleVersion[i].SetActive(
                    PlayerManager.Instance.GetSavedDataPlayer.GetCharacterData.GetGender == Character.Gender.Male);
            }

            for (int i = 0; i < femaleVersion.Length; i++)
            {
                femaleVersion[i].SetActive(
                    PlayerManager.Instance.GetSavedDataPlayer.GetCharacterData.GetGender == Character.Gender.Female);
            }
        }
        
        private void StoryFinished()
        {
            Debug.Log("Story finished, loading main map...");
            Invoke(nameof(CallNextScene), 3f);
        }

        private void CallNextScene()
        {
            Instantiate(loadingScreenPrefab);
            LoadingSceneHandler.Instance.SetSceneName(nextSceneName);
        }
        #endregion
    }
}
