using MyScripts.GameDesign.CameraSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    public class MainMenuSupport : MonoBehaviour
    {
        [Header("======== BUTTONS FOR WARDROBE")] 
        [SerializeField] private Button[] _uiBtnGenders;
        [SerializeField] private Button[] _uiBtnSkinColors;
        [SerializeField] private Button[] _uiBtnHairType;
        [SerializeField] private Button[] _uiBtnHairColors;
        [SerializeField] private Button[] _uiBtnEyeType;

        [Header("======== SOCIAL")] 
        [SerializeField] private string linkToSteam = "https://store.steampowered.com/app/1592110/Spirit_Of_The_Island/";
        [SerializeField] private string linkToDiscord = "https://community.example/invite";
        [SerializeField] private string linkToTwitter = "https://social.example/game";
        [SerializeField] private string linkToFacebook = "https://social.example/gamepage";
        [SerializeField] private string linkToEgs = "https://www.epicgames.com/store/en-US/p/spirit-of-the-island";
        [SerializeField] private string linkToGoG = "https://www.gog.com/en/game/spirit_of_the_island";
        [SerializeField] private string linkToReviewSteam = "https://store.steampowered.com/recommended/recommendgame/1592110";
        [SerializeField] private string linkToReviewEgs = "https://www.epicgames.com/store/en-US/p/spirit-of-the-island";
        [SerializeField] private string linkToReviewGoG = "https://www.gog.com/en/game/spirit_of_the_island";
        public string GetLinkToReviewSteam => linkToReviewSteam;
        public string GetLinkToReviewEgs => linkToReviewEgs;
        public string GetLinkToReviewGog => linkToReviewGoG;
        [Header("======== MAIN MENU SCENE ONLY")] 
        public MainMenu mainMenu;
        public CameraForTheme cameraForTheme;
        public GameObject[] characterGender;
        [Tooltip("Used to change the color of the skin")]
        public Transform[] characterBody;
        public GameObject[] characterHairMale;
        public GameObject[] characterHairFemale;
        [Tooltip("Show some nice lights to show what character is selected.")]
        public MainMenuCharacter[] characterGenderScript;
        [Tooltip("DO NOT edit, it will auto fill for props.")]
        public Material[] bodyMaterials;
        [Tooltip("DO NOT edit, it will auto fill for props.")]
        public Material[] hairMaterialsMale;
        [Tooltip("DO NOT edit, it will auto fill for props.")]
        public Material[] hairMaterialsFemale;
        
        public int hairTypeSelected;
        public int hairColorSelected;
        public int skinColorSelected;
        public int faceTypeSelected;
        
        public int infancySelected;
        public int gameModeSelected;
        
        public AudioSource menuMusic;

        private bool _supportIsOn;

        private void Awake()
        {
            _supportIsOn = mainMenu.GetSceneMainMenu == SceneManager.GetActiveScene().name;
            for (int gen = 0; gen < characterGender.Length; gen++)
            {
                characterGender[gen].SetActive(_supportIsOn);
            }
            menuMusic.gameObject.SetActive(_supportIsOn);
        }

        public System.Collections.IEnumerator MusicReduceVolume()
        {
            if (!_supportIsOn) yield break;
            while (menuMusic.volume > 0)
            {
                menuMusic.volume -= 0.03f;
                yield return new WaitForSeconds(0.1f);
            }
        }

        public void OpenLink_Steam()
        {
            Application.OpenURL(linkToSteam);
        }

        public void OpenLink_Discord()
        {
            Application.OpenURL(linkToDiscord);
        }
        public void OpenLink_Twitter()
        {
            Application.OpenURL(linkToTwitter);
        }
        public void OpenLink_Facebook()
        {
            Application.OpenURL(linkToFacebook);
        }
        public void OpenLink_Gog()
        {
            Application.OpenURL(linkToGoG);
        }
        public void OpenLink_EpicGameStore()
        {
            Application.OpenURL(linkToEgs);
        }

        public void UpdateUiByCharacterVisual(int gender, int hairId, int skinColor, int hairColor, int faceType)
        {
            _uiBtnGenders[gender].onClick.Invoke();
            _uiBtnSkinColors[skinColor].onClick.Invoke();
            _uiBtnHairType[hairId].onClick.Invoke();
            _uiBtnHairColors[hairColor].onClick.Invoke();
            _uiBtnEyeType[faceType].onClick.Invoke();
        }
    }
}
