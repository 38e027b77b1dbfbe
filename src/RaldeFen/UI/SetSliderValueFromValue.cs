/*
 * Pushes the value of the variable behind a FloatReference into a Slider when ApplyValue is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

using RaldeFen.References;

namespace RaldeFen.UI
{
    public class SetSliderValueFromValue : MonoBehaviour
    {
        public Slider Slider = null;
        public FloatReference FloatReference = null;

        public void ApplyValue()
        {
            Slider.value = FloatReference.Variable.Value;
        }
    }
}
