/*
 * Fills one tutorial message window from SetData with text, an optional background, and either a
 * video clip or a picture loaded from Resources. A video plays when the tutorial manager raises
 * OnTutorialMsgClosed and this window's order matches GetTutorialsOpen, or at once if asked to
 * start with video. A text function set through SetPlatformChangeAction rebuilds the text whenever
 * the gamepad platform changes. CloseMessage notifies the manager before destroying the window.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

using Rewired;

using MyScripts.GameCore;

namespace MyScripts.GameDesign.Tutorial
{
    using Characters;
    using Utilities;

    using GameLogic;

    // This is a general tutorial info script. It shows information inside a UI window.
    public class TutorialMsgHandler : JokerBehaviour
    {
        /// <summary>
        /// Prefix added to video and picture names for Resources.Load, so names are paths under a
        /// Resources folder.
        /// </summary>
        [SerializeField] string resourcesFolder = "Tutorials/";

        [Header("======== SETUP")]
        [SerializeField] TextMeshProUGUI tutorialMsg = default;
        [SerializeField] GameObject uiBackground = default;

        [Header("======== Video")]
        [SerializeField] GameObject uiVideoWindow = default;
        [SerializeField] VideoPlayer uiVideoPlayer = default;

        [Header("======== Pictures")]
        [SerializeField] Image uiImageSlot = default;

        TutorialManager tutorialManager;
        int myOrder;
        bool forceStart;

        // Every time the gamepad platform changes, we need to reset the text
        System.Func<string> changeTextAction;

        void OnEnable()
        {
            TutorialManager.OnTutorialMsgClosed += PlayVideo;

            GamepadPlatformSetter.OnGamepadPlatformChanged += Language_PlatformChanged;
        }

        void OnDisable()
        {
            TutorialManager.OnTutorialMsgClosed -= PlayVideo;

            GamepadPlatformSetter.OnGamepadPlatformChanged -= Language_PlatformChanged;
        }

        void Language_PlatformChanged(Platform currentPlatform)
        {
            // Only windows given a text function are refreshed; others keep their text.
            if(changeTextAction != null) { tutorialMsg.text = changeTextAction(); }
        }

        public void SetData(TutorialManager manager, string txt, bool showBg, string videoName, string pictureName, bool starWithVideo, int order)
        {
            tutorialManager = manager;

            tutorialMsg.text = txt;

            uiBackground.SetActive(showBg);

            // The video window stays hidden until PlayVideo runs.
            uiVideoWindow.SetActive(false);

            myOrder = order;

            // We have a video!
            if (!string.IsNullOrEmpty(videoName))
            {
                // Resources.Load returns null for a missing asset, and the code then falls through
                // to the picture.
                VideoClip tempVClip = Resources.Load<VideoClip>(resourcesFolder + videoName);

                if (tempVClip != null)
                {
                    uiVideoPlayer.clip = tempVClip;

                    uiVideoPlayer.Stop();

                    if (starWithVideo)
                    {
                        // forceStart lets PlayVideo skip the order check for this one call.
                        forceStart = true;

                        PlayVideo();
                    }

                    // A loaded video ends setup here, so the picture name is ignored whenever the
                    // video exists.
                    return;
                }
            }

            // or a picture
            if (!string.IsNullOrEmpty(pictureName))
            {
                Sprite tempPicSprite = Resources.Load<Sprite>(resourcesFolder + pictureName);

                if (tempPicSprite != null)
                {
                    uiImageSlot.sprite = tempPicSprite;
                }
            }
        }

        float waitTimer = 0.5f;
        void PlayVideo()
        {
            // Windows without a clip ignore the closed-message event.
            if (uiVideoPlayer.clip == null) return;

            // Example: with order 2, the video plays when GetTutorialsOpen is 2; at any other
            // value only forceStart lets it through.
            if (tutorialManager.GetTutorialsOpen != myOrder && !forceStart) return;

            uiVideoWindow.SetActive(true);

            uiVideoPlayer.Play();

            forceStart = false;
        }

        // Set a function to activate when the gamepad platform changes. Will force a text update
        public void SetPlatformChangeAction(System.Func<string> onChangeAction)
        {
            changeTextAction = onChangeAction;
        }

        // Call when we want to close the message
        public void CloseMessage()
        {
            // The manager is told before the object is destroyed. Destroying the object also runs
            // OnDisable, which unsubscribes both events.
            tutorialManager.CloseCurrentTutorial();

            Destroy(gameObject);
        }
    }
}
