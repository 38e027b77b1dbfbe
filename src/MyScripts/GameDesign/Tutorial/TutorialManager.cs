/*
 * Queues tutorial message ids and, every second while the game is in the Playing state and
 * tutorials are enabled, turns the whole queue into message windows at once and pauses the game
 * through GameManager. Each window is pushed onto a stack, so the last id queued ends on top.
 * Update closes the top window on the interaction or cancel key. CloseCurrentTutorial pops it and
 * reports to GameManager once none are left. Texts are localized, switched to a gamepad variant
 * when one exists, and have their codes replaced before display.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyScripts.GameDesign.Tutorial
{
    [System.Obsolete("TutorialManager is deprecated, please use TutorialSystem instead. This one will still be active for an undetermined time, since we are still using in-game.")]
    public class TutorialManager : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private GameManager gameManager;
        [SerializeField] private GameObject tutorialMsgPrefab;
        /// <summary>
        /// Start replaces this with a new empty list, so at run time it is filled only through
        /// AddTutorialMessage.
        /// </summary>
        [Tooltip("List of message that needs to show as soon as possible.")]
        [SerializeField] private List<string> tutorialListToShow;
        [Tooltip("List of pictures by ID, in case it can show.")]
        [SerializeField] private List<TutorialImageBlock> tutorialImageBlocks;

        /// <summary>
        /// Windows currently open, newest on top; both show paths raise tutorialsOpen by one at
        /// each push and CloseCurrentTutorial lowers it at each pop, so the count matches the
        /// stack.
        /// </summary>
        private Stack<TutorialMsgHandler> tutorialMsgs = new Stack<TutorialMsgHandler>();

        [Header("======== IN GAME")]
        [SerializeField, MyScripts.Utilities.ReadOnly] int tutorialsOpen;
        /// <summary>
        /// Set when a direct message opens, handed to GameManager.Tutorial_Close when the last
        /// window closes, then cleared.
        /// </summary>
        [SerializeField, MyScripts.Utilities.ReadOnly] bool showDirectMessage;

        public static Action OnTutorialMsgClosed;

        #region GETTERS
        public TutorialMsgHandler GetCurrentTutorialMsg
        {
            get
            {
                if (tutorialMsgs.Count > 0)
                {
                    return tutorialMsgs.Peek();
                }

                return null;
            }
        }

        public bool IsAnyTutorialOpen
        {
            get
            {
                return tutorialsOpen > 0;
            }
        }

        public int GetTutorialsOpen
        {
            get { return tutorialsOpen; }
        }
        #endregion

        // Start is called before the first frame update
        void Start()
        {
            tutorialListToShow = new List<string>();
            // The method is found by its string name, so renaming KeepCheckingTutorial stops the
            // check without an error; the first call comes after one second, then once per second.
            InvokeRepeating("KeepCheckingTutorial", 1f, 1f);
        }

        // Update is called once per frame
        void Update()
        {
            // Only the window on top of the stack, the last one pushed, reacts to the key press;
            // the others wait underneath.
            if(IsAnyTutorialOpen) {
                if(KeyInputInteraction || KeyInputCancel) {
                    GetCurrentTutorialMsg.CloseMessage();
                }
            }
        }

        private void KeepCheckingTutorial()
        {
            // Only show when game is actually playing
            if (gameManager.GetGameState != GameState.Playing)
            {
                return;
            }

            // When MiscGetTutorialEnabled is 0 the queued ids are kept, and a later check shows
            // them once it changes.
            if (CoreManager.Instance.MiscGetTutorialEnabled == 0) {
                return;
            }

            if (tutorialListToShow.Count > 0)
            {
                ShowAllTutorialMsgs();
            }
        }

        public void AddTutorialMessage(string msgId)
        {
            tutorialListToShow.Add(msgId);
        }

        private void ShowAllTutorialMsgs()
        {
            // Numbers the windows from 1 in queue order and passes the number as the last SetData
            // argument.
            int newQty = 1;
            for (int i = 0; i < tutorialListToShow.Count; i++)
            {
                TutorialMsgHandler msgObj = Instantiate(tutorialMsgPrefab).GetComponent<TutorialMsgHandler>();
                string msgId = tutorialListToShow[i];
                string txtMessage = GetTutorialText(msgId);

                // The third argument is true only for the first id and the sixth only for the
                // last; for the queue ["a","b","c"], "a" gets (true, false, 1), "b" gets (false,
                // false, 2) and "c" gets (false, true, 3), and "c" ends on top of the stack.
                msgObj.SetData(this, txtMessage, (i == 0), GetVideoNameForTutorial(msgId), GetImageNameForTutorial(msgId), (i == tutorialListToShow.Count-1), newQty);

                // A callback to rebuild the text is set only when an id plus "_gp" text exists;
                // msgId is declared inside the loop, so each callback keeps its own id.
                if (Language_ExistsTutorial(msgId + "_gp")) {
                    msgObj.SetPlatformChangeAction(() => {
                        return GetTutorialText(msgId);
                    });
                }

                newQty++;
                tutorialsOpen++;
                tutorialMsgs.Push(msgObj);
            }

            // Cleared after the loop so the next one-second check does not show the same ids
            // again.
            tutorialListToShow.Clear();

            // The game is paused once for the whole batch, not once per window.
            GameManager.Instance.Tutorial_PauseGameAndShow();
        }

        // simplest way of showing 1 messages
        public void ShowDirectTutorialMsg(string msgId, bool showBg)
        {
            // Unlike the queued path, this shows one window at once, without checking game state
            // or the tutorial setting and without pausing; it goes on the same stack and closes
            // the same way.
            TutorialMsgHandler msgObj = Instantiate(tutorialMsgPrefab).GetComponent<TutorialMsgHandler>();
            string txtMessage = GetDirectTutorialText(msgId);

            msgObj.SetData(this, txtMessage, showBg, GetVideoNameForTutorial(msgId), GetImageNameForTutorial(msgId), true, 0);

            if (Language_ExistsTutorial(msgId + "_gp")) {
                msgObj.SetPlatformChangeAction(() => {
                    return GetDirectTutorialText(msgId);
                });
            }

            tutorialsOpen++;
            showDirectMessage = true;
            tutorialMsgs.Push(msgObj);
        }

        public string GetTutorialTextBase(string msgId) {
            string finalText;

            // With a gamepad in use and an "_gp" text present, "intro" becomes "intro_gp" and its
            // gamepad codes are replaced; otherwise the plain text is returned as is.
            bool replaceCodeReplacement = false;
            if (GamepadPlatformSetter.UsingGamepad && Language_ExistsTutorial(msgId + "_gp"))
            {
                msgId += "_gp";
                replaceCodeReplacement = true;
            }

            finalText = Language_GetTutorial(msgId);

            if(replaceCodeReplacement) {
                finalText = CoreManager.Instance.GetTextReplacedByGamepadCodes(finalText);
            }

            return finalText;
        }

        public string GetTutorialText(string msgId) {
            string result = GetTutorialTextBase(msgId);

            // Two replacement passes run: first with true through the serialized gameManager, then
            // with false through GameManager.Instance, both using the chat answer color.
            result = gameManager.GetTextReplacedByCodes(true, result, GameManager.Instance.GetChatAnswerColor);
            return GameManager.Instance.GetTextReplacedByCodes(false, result, GameManager.Instance.GetChatAnswerColor);
        }

        public string GetDirectTutorialText(string msgId)
        {
            string result = GetTutorialTextBase(msgId);

            // Only the false pass runs here, with an empty color string, so direct messages skip
            // the first pass of GetTutorialText.
            return GameManager.Instance.GetTextReplacedByCodes(false, result, "");
        }

        public void CloseCurrentTutorial()
        {
            // Stack.Pop throws on an empty stack, so this must only run while a window is open.
            tutorialMsgs.Pop();
            tutorialsOpen--;

            // Subscribers hear of every single close, while GameManager hears only when the last
            // one closes.
            OnTutorialMsgClosed?.Invoke();

            if (tutorialsOpen <= 0)
            {
                GameManager.Instance.Tutorial_Close(showDirectMessage);
                showDirectMessage = false;
            }
        }

        #region TutorialHelpers
        private string GetImageNameForTutorial(string imgIdName) {
            // Images and videos for a message come from the same block, the one whose MsgId equals
            // the id.
            return tutorialImageBlocks.Find(x => x.MsgId == imgIdName).PictureName;
        }

        private string GetVideoNameForTutorial(string videoIdName) {
            return tutorialImageBlocks.Find(x => x.MsgId == videoIdName).VideoName;
        }
        #endregion
    }
}
