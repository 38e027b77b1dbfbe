/*
 * A plain serializable pair linking a sub-menu's content window to its tab button. EnableMenu
 * shows the window and selects the tab through UiButtonAnimator, which unselects the other tabs in
 * its group. DisableMenu only hides the window and leaves the tab's look to the next entry that is
 * enabled.
 */
using System;
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    [Serializable]
    public class UiCreationData
    {
        [Header("======== SUB MENU OPTIONS")]
        [Tooltip("All buttons for content inside.")]
        [SerializeField] private GameObject uiContentWindow;
        [SerializeField] private UiButtonAnimator uiButtonAnimator;

        public GameObject GetUiContentWindow => uiContentWindow;
        public UiButtonAnimator GetUiButtonAnimator => uiButtonAnimator;

        public void EnableMenu()
        {
            uiContentWindow.SetActive(true);
            // If the button's group is empty, UiSelect does nothing, so the window opens but the
            // tab is not marked.
            uiButtonAnimator.UiSelect();
        }
        
        public void DisableMenu()
        {
            // The tab is not unselected here; another entry's EnableMenu clears it through the
            // group.
            uiContentWindow.SetActive(false);
        }
    }
}
