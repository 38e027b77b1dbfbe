/*
 * Routes gamepad button presses to replaceable Action handlers through one shared instance. Each
 * button has an original handler and a one-shot copy. Each LateUpdate checks which buttons player
 * 0 pressed, and ExecuteActionButton runs the copy when one is set, otherwise the original. After
 * a gamepad frame every copy is reset to null, so a copy overrides input only within the frame it
 * was set.
 */
using System;
using Rewired;

namespace MyScripts.GameCore
{
    public class GamepadInputEventHandler : JokerBehaviour
    {
        public bool debugInputs;
        [MyScripts.Utilities.ReadOnly]
        public int windowsStackCount;
        /// <summary>
        /// Set by the first instance to run Awake, and cleared only by that same instance's
        /// OnDestroy.
        /// </summary>
        public static GamepadInputEventHandler Instance { get; private set; }

        public Action XPressedEvent;
        public Action YPressedEvent;
        public Action APressedEvent;
        public Action BPressedEvent;
        public Action LBPressedEvent;
        public Action RBPressedEvent;
        public Action LTPressedEvent;
        public Action RTPressedEvent;
        public Action StartPressedEvent;

        /// <summary>
        /// Override handlers. A non-null copy runs in place of its original and is then nulled.
        /// After each gamepad frame, LateUpdate nulls all of them.
        /// </summary>
        public Action ACopyPressedEvent;
        public Action XCopyPressedEvent;
        public Action YCopyPressedEvent;
        public Action BCopyPressedEvent;
        public Action LBCopyPressedEvent;
        public Action RBCopyPressedEvent;
        public Action LTCopyPressedEvent;
        public Action RTCopyPressedEvent;
        public Action StartCopyPressedEvent;
    
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                ACopyPressedEvent = null;
                BCopyPressedEvent = null;
                XCopyPressedEvent = null;
                YCopyPressedEvent = null;
                LBCopyPressedEvent = null;
                RBCopyPressedEvent = null;
                LTCopyPressedEvent = null;
                RTCopyPressedEvent = null;
                StartCopyPressedEvent = null;

                // Originals start as Dummy rather than null, so a button with no attached handler
                // still runs a harmless call.
                APressedEvent = Dummy;
                BPressedEvent = Dummy;
                XPressedEvent = Dummy;
                YPressedEvent = Dummy;
                LBPressedEvent = Dummy;
                RBPressedEvent = Dummy;
                LTPressedEvent = Dummy;
                RTPressedEvent = Dummy;
                StartPressedEvent = Dummy;
            }
            else
            {
                // Removes only this duplicate component. Its OnDestroy leaves Instance alone,
                // because Instance is not this.
                Destroy(this);
            }
        }

    
    
        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Points every copy at Dummy, so any press handled later in this frame is swallowed
        /// instead of reaching its original.
        /// </summary>
        public void PreventDoubleInput()
        {
            ACopyPressedEvent = Dummy;
            BCopyPressedEvent = Dummy;
            XCopyPressedEvent = Dummy;
            YCopyPressedEvent = Dummy;
            LBCopyPressedEvent = Dummy;
            RBCopyPressedEvent = Dummy;
            LTCopyPressedEvent = Dummy;
            RTCopyPressedEvent = Dummy;
            StartCopyPressedEvent = Dummy;
        }

        /// <summary>
        /// Also resets every original to Dummy, so no earlier handler fires until a new one is
        /// assigned.
        /// </summary>
        public void ClearEvents()
        {
            PreventDoubleInput();
            APressedEvent = Dummy;
            BPressedEvent = Dummy;
            XPressedEvent = Dummy;
            YPressedEvent = Dummy;
            LBPressedEvent = Dummy;
            RBPressedEvent = Dummy;
            LTPressedEvent = Dummy;
            RTPressedEvent = Dummy;
            StartPressedEvent = Dummy;
        }

        public void Dummy()
        {
            
        }
    
        void LateUpdate()
        {
            // On this path the copies stay as Dummy and are not reset. The presses on the next
            // frame where Rewired is ready are therefore swallowed, and then cleared.
            if (!ReInput.isReady)
            {
                PreventDoubleInput();
               return; 
            }
            // Copies are not reset here either, so a copy set while no gamepad is in use stays in
            // place until the next gamepad frame.
            if (!GamepadPlatformSetter.UsingGamepad)
            {
                return;
            }

            // A, B, LB and RB read the inherited KeyUiConfirm, KeyInputCancel and navigation
            // properties. X, Y, LT, RT and Start query Rewired actions directly.
            if (KeyUiConfirm)
                ExecuteActionButton(ref APressedEvent, ref ACopyPressedEvent);
            if (KeyInputCancel)
                ExecuteActionButton(ref BPressedEvent, ref BCopyPressedEvent);

            if (ReInput.players.GetPlayer(0).GetButtonDown("UIAction1"))
                ExecuteActionButton(ref XPressedEvent, ref XCopyPressedEvent);
            if (ReInput.players.GetPlayer(0).GetButtonDown("UIAction2"))
                ExecuteActionButton(ref YPressedEvent, ref YCopyPressedEvent);
         
            if (KeyPreviousNavigation)
                ExecuteActionButton(ref LBPressedEvent, ref LBCopyPressedEvent);
            if (KeyNextNavigation)
                ExecuteActionButton(ref RBPressedEvent, ref RBCopyPressedEvent);
         
            if (ReInput.players.GetPlayer(0).GetButtonDown("UILeftTrigger"))
                ExecuteActionButton(ref LTPressedEvent, ref LTCopyPressedEvent);
            if (ReInput.players.GetPlayer(0).GetButtonDown("UIRightTrigger"))
                ExecuteActionButton(ref RTPressedEvent, ref RTCopyPressedEvent);
         
            if (ReInput.players.GetPlayer(0).GetButtonDown("UIStart"))
                ExecuteActionButton(ref StartPressedEvent, ref StartCopyPressedEvent);

            // Ends every copy's lifetime at this frame, including copies set during this frame
            // that were never triggered.
            ACopyPressedEvent = null;
            BCopyPressedEvent = null;
            XCopyPressedEvent = null;
            YCopyPressedEvent = null;
            LBCopyPressedEvent = null;
            RBCopyPressedEvent = null;
            LTCopyPressedEvent = null;
            RTCopyPressedEvent = null;
            StartCopyPressedEvent = null;
        }

        /// <summary>
        /// The ref parameters let the null assignment clear the caller's field. Example: after
        /// PreventDoubleInput, pressing A calls Dummy, sets ACopyPressedEvent to null and skips
        /// APressedEvent.
        /// </summary>
        public void ExecuteActionButton(ref Action btnOriginal, ref Action btnCopy)
        {
            if (btnCopy != null)
            {
                btnCopy();
                btnCopy = null;
            }
            else
            {
                btnOriginal?.Invoke();
            }
        }
    }
}
