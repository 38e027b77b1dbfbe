/*
 * Plays a timed story intro. After an initial delay, each line's localized text is typed letter by
 * letter over a picture that fades in. The line is then held for its own timer, and the next line
 * follows until the array ends. After the last line a logo fades in and the next scene loads ten
 * seconds later. Update drives the start and reads input, while ShowTextOnScreen and the typing
 * coroutine chain each line into the next through nextId. The jump key speeds up the current line,
 * and the cancel key loads the next scene at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameCore.CoreHelpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    public class StoryIntro : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private float initialWaitTimer = 3f;
        /// <summary>
        /// Seconds to hold each line after its letters finish, indexed like storyTextIdPerLine and
        /// used up in whole-second steps; it needs at least as many entries as there are lines.
        /// </summary>
        [SerializeField] private float[] timerPerStoryLine;
        [SerializeField] private string[] storyTextIdPerLine;
        [SerializeField] private float letterShowSpeed = 0.05f;
        /// <summary>
        /// One picture per line, indexed by the same line id, so it needs at least as many entries
        /// as storyTextIdPerLine.
        /// </summary>
        [SerializeField] private Sprite[] storyPictures;
        [SerializeField] private TextMeshProUGUI storyText;
        [SerializeField] private Image storyPicture;
        /// <summary>
        /// Alpha at which a story picture stops fading in; the logo instead fades to full opacity.
        /// </summary>
        [SerializeField] [Range(.1f, .8f)] private float picTransparentValue = .8f;
        [SerializeField] private Sprite logoPicture;
        [SerializeField] private string nextSceneName = "Map-Global";
        [Tooltip("Prefab to load a new scene and create the fade in/out effect.")]
        [SerializeField] private GameObject loadingScreenPrefab;
        [SerializeField] private GameObject uiWindow;
        [SerializeField] private GameObject uiBgText;
        [SerializeField] private GameObject uiTxtEscape;
        [SerializeField] private AudioSource audioMusic;
        
        #region DATA
        private float currentLetterTime;
        /// <summary>
        /// Hold time left after the current line is typed; Start and each line change reload it
        /// from timerPerStoryLine.
        /// </summary>
        private float timerStamp;
        /// <summary>
        /// Index of the line being shown; only the typing coroutine advances it.
        /// </summary>
        private int nextId;
        private string textLoaded;
        /// <summary>
        /// True from the first letter until the hold ends; Update ignores all input while it is
        /// false.
        /// </summary>
        private bool showingLetters;
        private bool skipEntireScene;
        private Color tempPicColor;
        #endregion
        
        #region UNITY FUNCS
        private void Start()
        {
            uiBgText.SetActive(false);
            uiTxtEscape.SetActive(false);
            storyText.text = "";
            storyPicture.sprite = storyPictures[0];
            storyPicture.color = new Color(1f, 1f, 1f, 0f);
            timerStamp = timerPerStoryLine[0];
            uiWindow.SetActive(true);
            currentLetterTime = letterShowSpeed;
        }
        
        private void Update()
        {
            if (skipEntireScene) return;
            if (initialWaitTimer > 0f)
            {
                initialWaitTimer -= Time.deltaTime;
                // This frame does not return here: StartCoroutine runs the typing coroutine up to
                // its first yield, so showingLetters is already true for the input checks below.
                if (initialWaitTimer <= 0f)
                {
                    StartCoroutine(ChangePicture(0));
                    ShowTextOnScreen(storyTextIdPerLine[0]);
                    uiBgText.SetActive(true);
                    uiTxtEscape.SetActive(true);
                }
                else return;
            }
            
            if(!showingLetters) return;
            
            if (KeyInputJump)
            {
                // Speeds up only the current line; the coroutine restores letterShowSpeed before
                // the next one.
                currentLetterTime = 0.004f;
                // Caps the hold so the line leaves after one more one-second step.
                if (timerStamp > 1f)
                {
                    timerStamp = 1f;
                }
            }

            // Only reached while a line is showing; the flag stops Update and makes the typing
            // coroutine break out of its loops.
            if (KeyInputCancel)
            {
                Debug.Log("Story skipped.");
                skipEntireScene = true;
                uiBgText.SetActive(false);
                uiTxtEscape.SetActive(false);
                storyPicture.gameObject.SetActive(false);
                CallNextScene();
            }
        }

        #endregion
        
        #region METHODS
        private void ShowTextOnScreen(string textCode)
        {
            // An empty id starts no coroutine, so nextId is not advanced from this call.
            if(string.IsNullOrEmpty(textCode)) return;

            storyText.text = "";
            textLoaded = "";
            textLoaded = Language_GetDialogues(textCode);
            
            // Started by name; the coroutine calls back here for the next line, so the lines form
            // a chain rather than a loop.
            if(!skipEntireScene) StartCoroutine("ShowTextLetterByLetterFx");
            else StoryFinished();
        }

        IEnumerator ShowTextLetterByLetterFx()
        {
            showingLetters = true;
            foreach (var t in textLoaded.ToCharArray())
            {
                storyText.text += t.ToString();
                yield return new WaitForSeconds(currentLetterTime);
                if (skipEntireScene) break;
            }
            // Counts down in whole seconds: a hold of 2.5 goes 2.5, 1.5, 0.5 and stops at -0.5, so
            // it lasts three seconds.
            while (timerStamp > 0f)
            {
                timerStamp--;
                yield return new WaitForSeconds(1f);
                if (skipEntireScene) break;
            }

            nextId++;

            showingLetters = false;
            
            currentLetterTime = letterShowSpeed;

            // After the last line, or on skip, the logo sequence runs instead of indexing another
            // line.
            if (nextId >= storyTextIdPerLine.Length || skipEntireScene)
            {
                StoryFinished();
            }
            else
            {
                StartCoroutine(ChangePicture(nextId));
                timerStamp = timerPerStoryLine[nextId];
                ShowTextOnScreen(storyTextIdPerLine[nextId]);
            }
        }
        
        private IEnumerator ChangePicture(int nextPic)
        {
            // tempPicColor is shared with FinalPicture; the fade always restarts from zero alpha.
            tempPicColor = new Color(1f,1f,1f, 0f);
            storyPicture.color = tempPicColor;
            storyPicture.sprite = storyPictures[nextPic];
            // At 0.4 alpha per second of Time.deltaTime, the default target of 0.8 is reached in
            // about two seconds.
            while (storyPicture.color.a < picTransparentValue)
            {
                tempPicColor.a += Time.deltaTime * .4f;
                storyPicture.color = tempPicColor;
                yield return new WaitForFixedUpdate();
            }
        }

        private IEnumerator FinalPicture()
        {
            tempPicColor = new Color(1f,1f,1f, 0f);
            storyPicture.color = tempPicColor;
            storyPicture.sprite = logoPicture;
            // Fades at half the story-picture rate, about five seconds to full opacity, which ends
            // before the ten-second delay in StoryFinished.
            while (storyPicture.color.a < 1f)
            {
                tempPicColor.a += Time.deltaTime * .2f;
                storyPicture.color = tempPicColor;
                yield return new WaitForFixedUpdate();
            }
        }
        
        private void StoryFinished()
        {
            Debug.Log("Story finished, loading main map...");
            StartCoroutine(FinalPicture());
            Invoke(nameof(CallNextScene), 10f);
        }

        private void CallNextScene()
        {
            // From a volume of 1, the fade takes about 34 steps of 0.1 seconds, roughly 3.4
            // seconds.
            StartCoroutine(MusicReduceVolume());
            uiWindow.SetActive(false);
            Instantiate(loadingScreenPrefab);
            LoadingSceneHandler.Instance.SetSceneName(nextSceneName);
        }

        public IEnumerator MusicReduceVolume()
        {
            while (audioMusic.volume > 0f)
            {
                audioMusic.volume -= .03f;
                yield return new WaitForSeconds(0.1f);
            }
        }
        #endregion
    }
}
