/*
 * Pairs a text name with one translated string per language.
 */
using Rewired;
using UnityEngine;

namespace MyScripts.GameCore.CoreHelpers
{
    [System.Serializable]
    public struct TextByLanguage
    {
        public string textName;
        public string[] languageList;
    }
}
