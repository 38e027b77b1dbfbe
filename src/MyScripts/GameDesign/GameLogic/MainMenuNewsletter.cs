/*
 * Runs a newsletter sign-up window and a set of buttons that open external pages. The sign-up and
 * demo exit objects are shown only when IsGameDemo is true. SendEmailToSystem requires the terms
 * toggle and a valid address, then starts the SendEmail coroutine. That coroutine posts the value
 * from EncryptionHandler.ComputeHash and reports success or failure through localized text and
 * sounds. In a demo build the exit methods open this window with an exit button instead of
 * quitting directly.
 */
using System.Collections;
using System.Net.Mail;
using MyScripts.GameCore;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    public class MainMenuNewsletter : JokerBehaviour
    {
        [SerializeField] private string _termsLink = "https://publisher.example/terms-condition/";
        [SerializeField] private string _surveyLink = "https://survey.example/game";
        [SerializeField] private string _gameSurveyLink = "https://forms.example/game-survey";
        [SerializeField] private string _steamPage = "https://store.steampowered.com/app/1592110/Spirit_Of_The_Island/";
        [Header("======== Settings")] 
        [SerializeField] private GameObject _uiMainMenuSignUp;
        [SerializeField] private GameObject _uiPauseMenuSignUp;
        [SerializeField] private GameObject _uiPauseExitToMainMenuDemo;
        [SerializeField] private GameObject _uiPauseExitGameDemo;
        [SerializeField] private AudioSource _audioNormalClick;
        [SerializeField] private AudioSource _audioError;
        [SerializeField] private AudioSource _audioConfirm;
        [Header("======== UI")] 
        [SerializeField] private GameObject _uiNewsletterWindow;
        [SerializeField] private GameObject _uiExitToMenuButton;
        [SerializeField] private GameObject _uiExitGameButton;
        [SerializeField] private Button _uiSignUpButton;
        [SerializeField] private Toggle _uiToggle;
        [SerializeField] private TMP_InputField _uiInputEmail;
        [SerializeField] private TextMeshProUGUI _uiFeedbackSendText;
        [SerializeField] private GameObject _uiSendingEmailWindow;
        [SerializeField] private TextMeshProUGUI _uiSendingText;
        [SerializeField] private GameObject _uiSendingButton;
        [SerializeField, ReadOnly] private string encryptedString = "";
        [Header("======== DEBUG")] 
        [Tooltip("Encrypt and decrypt by pressing K and L (field email must be not empty)")] [SerializeField]
        private bool _enableDebug;

        private void Start()
        {
            // Both exit buttons stay hidden until ExitGameOrToMainMenu picks one. Sign-up stays
            // disabled until SignUpTermsToggle sees the terms toggle switched on.
            _uiExitToMenuButton.SetActive(false);
            _uiExitGameButton.SetActive(false);
            _uiSignUpButton.interactable = false;
            MainWindowToggle(false);
            _uiMainMenuSignUp.SetActive(IsGameDemo);
            _uiPauseMenuSignUp.SetActive(IsGameDemo);
            _uiPauseExitToMainMenuDemo.SetActive(IsGameDemo);
            _uiPauseExitGameDemo.SetActive(IsGameDemo);
            CloseSendingWindow();
        }

        public void MainWindowToggle(bool toggle)
        {
            // Any leftover feedback text is cleared on every open and close.
            CleanFeedbackMsg();
            _uiNewsletterWindow.SetActive(toggle);
        }

        public void OpenTermsLink()
        {
            Application.OpenURL(_termsLink);
        }

        public void OpenWishlist()
        {
            Application.OpenURL(_steamPage);
        }

        public void OpenSurveyLink()
        {
            Application.OpenURL(_surveyLink);
        }
        public void OpenGameSurveyLink() {
            Application.OpenURL(_gameSurveyLink);
        }

        public void SendEmailToSystem()
        {
            // The toggle is checked again here, not only through the button's interactable state.
            if (_uiToggle.isOn && !string.IsNullOrEmpty(_uiInputEmail.text))
            {
                try
                {
                    // The MailAddress constructor throws on malformed text, which lands in the
                    // catch below with the same error feedback as empty input.
                    var addr = new MailAddress(_uiInputEmail.text);
                    // Parsing also accepts forms such as a display name followed by an address in
                    // angle brackets. Comparing Address with the raw text rejects those, and a
                    // rejection of this kind shows no feedback.
                    var isValid = addr.Address == _uiInputEmail.text;

                    if (isValid)
                    {
                        _uiSendingEmailWindow.SetActive(true);
                        _uiSendingText.text = Language_GetTextById("sendingYourEmail");
                        // The sending window's button stays hidden until SendEmail finishes,
                        // whatever the outcome.
                        _uiSendingButton.SetActive(false);
                        _audioNormalClick.Play();
                        StartCoroutine(SendEmail(_uiInputEmail.text));
                    }
                }
                catch
                {
                    _audioError.Play();
                    _uiFeedbackSendText.text = Language_GetTextById("emailIsInvalid");
                    // Clears the message after two seconds. The target is looked up by name, so
                    // CleanFeedbackMsg must keep its name.
                    Invoke(nameof(CleanFeedbackMsg), 2.0f);
                }
            }
            else
            {
                _audioError.Play();
                _uiFeedbackSendText.text = Language_GetTextById("emailIsInvalid");
                Invoke(nameof(CleanFeedbackMsg), 2.0f);
            }
        }

        private void CleanFeedbackMsg()
        {
            _uiFeedbackSendText.text = "";
        }

        public void CloseSendingWindow()
        {
            _uiSendingEmailWindow.SetActive(false);
        }

        public void SignUpTermsToggle()
        {
            _uiSignUpButton.interactable = _uiToggle.isOn;
        }

        public void ExitGameOrToMainMenu(int option)
        {
            // 0 shows the exit-to-menu button, 1 the exit-game button, and any other value
            // neither.
            _uiExitToMenuButton.SetActive(option == 0);
            _uiExitGameButton.SetActive(option == 1);
            MainWindowToggle(true);
        }

        public void ExitGameFromMainMenu()
        {
            // Full builds quit right away; demo builds show the sign-up window instead.
            if (!IsGameDemo)
            {
                Application.Quit();
            }
            else
            {
                MainWindowToggle(true);
            }
        }
        IEnumerator SendEmail(string email)
        {
            var form = new WWWForm();
            // The form field "email" carries the value returned by ComputeHash rather than the
            // typed text.
            var hash = EncryptionHandler.ComputeHash(email);
            form.AddField("email", hash);

            // The using declaration disposes the request when the coroutine ends.
            using var w = UnityWebRequest.Post("https://publisher.example/soti/add.php", form);
            yield return w.SendWebRequest();
            if (w.result != UnityWebRequest.Result.Success)
            {
                Debug.Log($"ERROR: cannot send email: {w.error}");
                _uiSendingText.text = Language_GetTextById("couldNotSendEmail");
                _audioError.Play();
            }
            else
            {
                Debug.Log("Sign up complete!");
                _uiSendingText.text = Language_GetTextById("thankYouForSubscribing");
                // On success the message is also copied into the main window's feedback text, so
                // it shows there as well.
                _uiFeedbackSendText.text = _uiSendingText.text;
                _audioConfirm.Play();
            }
            _uiSendingButton.SetActive(true);
        }
    }
}
