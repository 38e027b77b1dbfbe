/*
 * Writes a Slider's value into the variable behind a FloatReference, then raises an optional
 * GameEvent so listeners can react.
 */
using UnityEngine;
using UnityEngine.UI;

using RaldeFen.References;
using RaldeFen.Events;

namespace RaldeFen.UI
{
    public class SetSliderValueToVariable : MonoBehaviour
    {
        public Slider Slider = null;
        public FloatReference FloatReference = null;
        public GameEvent GameEvent = null;

        /// <summary>
        /// Start pushes the slider's initial value once, so the variable matches it from the
        /// outset.
        /// </summary>
        private void Start()
        {
            ApplyValue();
        }

        public void ApplyValue()
        {
            // With no variable assigned, the write is skipped but the event is still raised.
            if (FloatReference.Variable != null)
            {
                FloatReference.Variable.Value = Slider.value;
            }

            if (GameEvent != null)
            {
                GameEvent.Raise();
            }
        }

        public void SetSliderTo(float value)
        {
            Slider.value = value;
            ApplyValue();
        }
    }
}
