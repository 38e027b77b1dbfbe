/*
 * Holds one tutorial's main window and its sequence of sub-windows, which TutorialSystem shows one
 * at a time. Activate and ActivateWindow do nothing while tutorials are disabled. Activate and
 * Finish pause and unpause the game through GameManager only when asked to.
 */
using UnityEngine;
using UnityEngine.UI;


using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;

namespace MyScripts.GameDesign.Tutorial
{
    [System.Serializable]
    public struct TutorialSystemData
    {
        public GameObject MainWindow;
        public GameObject[] WindowsToShow;

        public void Prepare()
        {
            MainWindow.SetActive(false);

            for (int i = 0; i < WindowsToShow.Length; i++)
            {
                WindowsToShow[i].SetActive(false);
            }
        }

        // Start showing the tutorial
        public void Activate(bool changeGameState)
        {
            // IS DISABLED?
            if (CoreManager.Instance.MiscGetTutorialEnabled == 0) return;


            MainWindow.SetActive(true);

            // Clears sub-windows left on by an earlier run, since Finish only hides the main
            // window.
            for (int i = 0; i < WindowsToShow.Length; i++)
            {
                WindowsToShow[i].SetActive(false);
            }

            if (changeGameState)
            {
                GameManager.Instance.TutorialNew_PauseGameToggle(true);
            }
        }

        // Activate a window in this tutorial
        public void ActivateWindow(int index, bool changeGameState)
        {
            // IS DISABLED?
            if (CoreManager.Instance.MiscGetTutorialEnabled == 0) return;


            for (int i = 0; i < WindowsToShow.Length; i++)
            {
                WindowsToShow[i].SetActive(false);
            }

            // Every sub-window is hidden first, so an index past the end leaves them all hidden.
            if (index < WindowsToShow.Length)
            {
                WindowsToShow[index].SetActive(true);
            }
        }


        // Finish tutorial
        public void Finish(bool changeGameState)
        {
            // Finish has no disabled check, so it still closes the window and unpauses after
            // tutorials are turned off.
            MainWindow.SetActive(false);

            if (changeGameState)
            {
                GameManager.Instance.TutorialNew_PauseGameToggle(false);
            }
        }
    }
}
