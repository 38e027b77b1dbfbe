using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MyScripts.GameCore.CoreHelpers
{
    /// <summary>
    /// The game's texts in the selected language. Each language is a file Data/Languages/{name}.tsv next to the game,
    /// one text a line: section, id and text separated by tabs. Sections: text, item, itemDescr, quest, questDescr,
    /// skill, dialogue, npc.{CharacterIds}, poi, creation, creationDetails, tutorial, tip (ids 0, 1, 2...).
    /// An id the file lacks gives null, so the caller shows its own fallback.
    /// </summary>
    [Serializable]
    public class LanguageData
    {
        private const string PrefsKey = "languageSelected";

        [Tooltip("Language files in the order of the main menu's language toggles.")]
        [SerializeField] private string[] _languageFiles = { "English", "Portuguese" };
        [Tooltip("Index in the language files.")]
        public int languageSelected;

        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private int _loadedLanguage = -1;

        public bool LanguageLoaded { get; private set; }

        /// <summary>
        /// Takes the language saved by the options (if any) and reads its texts.
        /// </summary>
        public void Language_LoadLocalization()
        {
            if (PlayerPrefs.HasKey(PrefsKey))
            {
                languageSelected = PlayerPrefs.GetInt(PrefsKey);
            }
            LoadTexts();
            LanguageLoaded = true;
        }

        private void LoadTexts()
        {
            _texts.Clear();
            _loadedLanguage = languageSelected;

            var path = languageSelected >= 0 && languageSelected < _languageFiles.Length
                ? Path.Combine(AppContext.BaseDirectory, "Data", "Languages", _languageFiles[languageSelected] + ".tsv")
                : null;
            if (path == null || !File.Exists(path))
            {
                Debug.LogError("No texts for language " + languageSelected);
                return;
            }

            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length == 3)
                {
                    _texts[parts[0] + "\t" + parts[1]] = parts[2];
                }
            }
            Debug.Log("Language loaded: " + _languageFiles[languageSelected] + " (" + _texts.Count + " texts)");
        }

        private string GetText(string section, string id)
        {
            // the options change languageSelected; the texts follow on the next lookup
            if (_loadedLanguage != languageSelected)
            {
                LoadTexts();
            }
            return _texts.TryGetValue(section + "\t" + id, out var txt) ? txt : null;
        }

        public string Language_GetLocalizedText(string id) => GetText("text", id);
        public bool Language_ExistsLocalizedText(string id) => GetText("text", id) != null;
        public string Language_GetItemNameText(string id) => GetText("item", id);
        public string Language_GetItemDescriptionText(string id) => GetText("itemDescr", id);
        public string Language_GetQuestNameText(string id) => GetText("quest", id);
        public string Language_GetQuestDescriptionText(string id) => GetText("questDescr", id);
        public string Language_GetSkillsText(string id) => GetText("skill", id);
        public string Language_GetDialoguesText(string id) => GetText("dialogue", id);
        public string Language_GetNpcText(CharacterIds npcId, string id) => GetText("npc." + npcId, id);
        public string Language_GetPoiText(string id) => GetText("poi", id);
        public string Language_GetCreationPropsName(string id) => GetText("creation", id);
        public string Language_GetCreationPropsDetails(string id) => GetText("creationDetails", id);
        public string Language_GetTutorialText(string id) => GetText("tutorial", id);
        public bool Language_ExistsTutorialText(string id) => GetText("tutorial", id) != null;

        /// <summary>
        /// One of the tips numbered from min (included) to max (excluded).
        /// </summary>
        public string Language_GetTipsRandomText(int min, int max) => GetText("tip", Random.Range(min, max).ToString());
    }
}
