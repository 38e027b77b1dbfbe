/*
 * Writes a normalized float variable as a percentage into the TextMeshProUGUI on the same object
 * whenever Set is called. For example, 0.5 shows "50%", and with RoundToInt 0.257 shows "26%".
 */
using RaldeFen.Variables;
using TMPro;
using UnityEngine;

namespace RaldeFen.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class SetTMProPercentageFromNormalizedFloatVariable : MonoBehaviour
    {
        public FloatVariable FloatVariable;
        public bool RoundToInt;

        TextMeshProUGUI _tmpro;

        public void Set()
        {
            // The text component is fetched on the first Set and then cached.
            if (_tmpro == null)
            {
                _tmpro = this.GetComponent<TextMeshProUGUI>();
            }

            _tmpro.text = string.Format("{0}%", GetValue());
        }

        /// <summary>
        /// Returns an int or a float boxed as object, so one format string handles both cases.
        /// </summary>
        private object GetValue()
        {
            float percentage = FloatVariable.Value * 100;

            if (RoundToInt)
            {
                return Mathf.RoundToInt(percentage);
            }

            return percentage;
        }
    }
}
