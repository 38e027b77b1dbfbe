/*
 * Collects a bug title and description, checks their lengths, then in a coroutine captures a
 * screenshot with the game HUD hidden, reads the game's log file and posts all four as a form to
 * the configured address. TryToSendReport is the entry point, swapping the report window for the
 * sending window while SendBugReport runs and swapping back when the request ends. Start clears
 * the feedback text, builds the log path and empties the inputs. Feedback strings come from
 * Language_GetTextById keys, and the inputs are cleared only after a successful upload.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MyScripts.GameCore;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

namespace MyScripts.GameDesign.BugReport
{
    public class BugReportHandler : JokerBehaviour
    {
        [SerializeField] private TMP_InputField _titleField;
        [SerializeField] private TMP_InputField _descriptionField;
        [SerializeField] private TextMeshProUGUI _feedbackField;
        [SerializeField, ReadOnly] private string _pathToLog;
        [SerializeField, ReadOnly] private string _logFileTxt;

        [Header("======== UI")]
        [SerializeField] private GameObject _uiBugReportWindow;

        [Tooltip("Add here the main in game HUD, so we can disable, take the screenshot, and enable again.")]
        [SerializeField] private GameObject _uiAllGameHud;

        [SerializeField] private GameObject _uiSendingBugWindow;
        bool _sendingBugReport;

        [Header("======== SETTINGS")]
        [SerializeField] private string _linkToSendBugs = "https://bugs.example/input/";

        [SerializeField] private string _screenshotName = "BugScreenshot";

        private void Start()
        {
            _feedbackField.text = "";
            GetLogFilePath();
            ResetFields();
        }

        private void Update()
        {
            if (_uiBugReportWindow.activeSelf)
            {
            }
        }

        /// <summary>
        /// AppData usually names the Roaming folder, so ".." climbs to its parent before descending
        /// into LocalLow, then company, product and output_log.txt. If the variable is unset it is
        /// null and CombinePaths throws from Start.
        /// </summary>
        void GetLogFilePath()
        {
            // %userprofile%\AppData\LocalLow\Unity\Game name
            _pathToLog = CombinePaths(System.Environment.GetEnvironmentVariable("AppData"), "..", "LocalLow", Application.companyName, Application.productName, "output_log.txt");
        }

        #region Public BugReport stuff

        /// <summary>
        /// This method opens the bug report page.
        /// </summary>
        public void BugWindowToggle(bool toggle)
        {
            // Opens the report address in the system browser; the toggle argument is not read.
            Application.OpenURL(_linkToSendBugs);
        }

        /// <summary>
        /// Try to send a bug report.
        /// </summary>
        public void TryToSendReport()
        {
            // Length counts every character, spaces included, so a title needs 3 and a description
            // 6; "ab" is rejected with the titleIsWrong text and nothing is sent.
            if (_titleField.text.Length < 3)
            {
                _feedbackField.text = Language_GetTextById("titleIsWrong");
                return;
            }

            if (_descriptionField.text.Length < 6)
            {
                _feedbackField.text = Language_GetTextById("descriptionIsWrong");
                return;
            }

            // The window swap comes before the coroutine, so the sending window is already up when
            // the screenshot is taken.
            _uiSendingBugWindow.SetActive(true);
            _uiBugReportWindow.SetActive(false);

            StartCoroutine(SendBugReport(_titleField.text, _descriptionField.text));
        }

        #endregion

        #region ScreenShot and send the bug report itself

        /// <summary>
        /// Folds each segment onto path1 with Path.Combine from left to right, so ("A", "..", "B")
        /// becomes Combine(Combine("A", ".."), "B"); ".." stays in the path as a literal segment.
        /// </summary>
        string CombinePaths(string path1, params string[] paths)
        {
            if (path1 == null)
            {
                throw new System.ArgumentNullException(nameof(path1));
            }

            if (paths == null)
            {
                throw new System.ArgumentNullException(nameof(paths));
            }

            return System.Linq.Enumerable.Aggregate(paths, path1, System.IO.Path.Combine);
        }

        IEnumerator SendBugReport(string title, string description)
        {
            _sendingBugReport = true;

            // Realtime waits keep working even when the game's time scale is 0.
            yield return new WaitForSecondsRealtime(0.5f);
            yield return new WaitForEndOfFrame();

            int width = Screen.width;
            int height = Screen.height;

            Texture2D screenshotImage = new Texture2D(width, height, TextureFormat.RGB24, false);
            // The HUD is hidden and one more end-of-frame wait follows, so the pixels read come
            // from a frame rendered without it.
            _uiAllGameHud.SetActive(false);

            yield return new WaitForEndOfFrame();

            // ReadPixels copies from the current render target at end of frame, and Apply pushes
            // the copied pixels into the texture before encoding.
            screenshotImage.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshotImage.Apply();

            yield return new WaitForSecondsRealtime(0.5f);
            _uiAllGameHud.SetActive(true);
            yield return new WaitForSecondsRealtime(0.5f);

            byte[] imageData = screenshotImage.EncodeToPNG();
            // Texture2D objects are not reclaimed by garbage collection, so it is destroyed as
            // soon as its PNG bytes exist.
            Destroy(screenshotImage);

            WWWForm form = new WWWForm();
            form.AddField("title", title);
            form.AddField("description", description);
            form.AddBinaryData("image", imageData, "bugImage.jpg", "image/jpg");

            _logFileTxt = ReadLogFile(_pathToLog);
            // ASCII encoding turns every non-ASCII character in the log into '?'.
            byte[] logFileData = System.Text.Encoding.ASCII.GetBytes(_logFileTxt);
            form.AddBinaryData("logFile", logFileData, "log.txt");

            // The using declaration disposes the request when the coroutine finishes.
            using var finalReport = UnityWebRequest.Post(_linkToSendBugs, form);

            yield return finalReport.SendWebRequest();

            // Any non-success result, whether a connection, protocol or data error, shows the
            // failure text and keeps the typed title and description for another try.
            if (finalReport.result != UnityWebRequest.Result.Success)
            {
                _feedbackField.text = Language_GetTextById("bugReportFailed");
                Debug.Log(string.Concat("Bug error: ", finalReport.error));
            }
            else
            {
                _feedbackField.text = Language_GetTextById("bugReportSent");
                Debug.Log("Finished Uploading bug Screenshot");
                ResetFields();
            }

            _sendingBugReport = false;

            // Runs on both outcomes, so the form comes back whether the upload failed or
            // succeeded.
            _uiBugReportWindow.SetActive(true);
            _uiSendingBugWindow.SetActive(false);
        }

        /// <summary>
        /// FileShare.ReadWrite lets the file be read while the engine still has it open for
        /// writing; a missing file gives an empty string, so an empty log.txt is still attached.
        /// </summary>
        string ReadLogFile(string path)
        {
            if (File.Exists(path))
            {
                using FileStream file = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                using var reader = new StreamReader(file);

                var txtFile = reader.ReadToEnd();

                reader.Close();

                return txtFile;
            }
            else
            {
                return "";
            }
        }
        #endregion


        void ResetFields()
        {
            _titleField.text = "";
            _descriptionField.text = "";
        }
    }
}
