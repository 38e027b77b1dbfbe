// Stand-in for TextMeshPro's TMP_InputField: the text (cut to characterLimit when there is one), with
// onValueChanged invoked when it changes, and a placeholder text that it makes as a child when none is set.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        public int characterLimit
        {
            get => m_CharacterLimit;
            set => m_CharacterLimit = Math.Max(0, value);
        }

        public Graphic placeholder
        {
            // TextMeshPro's own getter returns the assigned graphic, or null when none is set.
            // This stub instead creates a Placeholder child holding a TextMeshProUGUI the first
            // time it is read.
            get
            {
                if (m_Placeholder == null && gameObject != null)
                {
                    var go = new GameObject("Placeholder", gameObject.OwnerScene == null, true);
                    go.transform.SetParent(transform, false);
                    m_Placeholder = go.AddComponent<TextMeshProUGUI>();
                }
                return m_Placeholder;
            }
            set => m_Placeholder = value;
        }

        private void SetText(string value, bool sendCallback)
        {
            value = (value ?? "").Replace("\0", string.Empty);
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }
    }
}
