// Stand-in for TextMeshPro's text components (TMP_Text, TextMeshProUGUI) and sprite assets
// (TMP_Asset, TMP_SpriteAsset): they hold the text and settings, and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_SpriteAsset spriteAsset { get => m_spriteAsset; set => m_spriteAsset = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public abstract class TMP_Asset : ScriptableObject { }

    [Serializable]
    public class TMP_SpriteCharacter
    {
        public string name;
    }

    public class TMP_SpriteAsset : TMP_Asset
    {
        public List<TMP_SpriteCharacter> spriteCharacterTable = new List<TMP_SpriteCharacter>();

        /// <summary>The index of the sprite of that name in the table, or -1.</summary>
        public int GetSpriteIndexFromName(string name) => spriteCharacterTable.FindIndex(c => c != null && c.name == name);
    }
}
