/*
 * Inspector data for gamepad navigation of UI windows. A tab helper names a main window and its
 * tab options. Each option holds the tab object, a button to run, up to two objects to focus, a
 * scrollbar to reset and an optional button that must be active. A window helper pairs a window
 * with the button that opens it, plus a second window whose being active cancels that action.
 */
using Rewired;
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public struct UiGamePadChangeTabsHelper
    {
        public string AliasName;
        public GameObject UiMainWindow;
        public UiGamePadTabsOption[] UiWindowOptions;
    }

    [System.Serializable]
    public struct UiGamePadTabsOption
    {
        public GameObject UiWindowTabs;
        public UnityEngine.UI.Button UiButtonsToExecute;

        public GameObject UiToFocusOnOpt1;
        public GameObject UiToFocusOnOpt2;
        public UnityEngine.UI.Scrollbar UiScrollToReset;
        
        [Tooltip("If set, a button needs to be active to actually make change tabs work.")] 
        public UnityEngine.UI.Button UiButtonReqToBeActive;
        
        [Tooltip("Search for a button to focus.")] public bool SearchForButtonsInOpt1;
        
        [Tooltip("Get a list of buttons already, so we cache and save performance.")] 
        public UnityEngine.UI.Button[] ListOfButtonsOpt1;
        
        [Tooltip("It will auto fill the button list if this is filled.")] 
        public GameObject CacheButtonsList;
    }

    [System.Serializable]
    public struct UiGamePadWindowHelper
    {
        public GameObject UiWindow;
        public UnityEngine.UI.Button UiButtonToActivate;
        [Tooltip("It will cancel the action above if this one is active")]
        public GameObject UiWindowToCancelIfActive;
    }
}
