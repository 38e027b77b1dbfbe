/*
 * Copies a FloatVariable's value into this object's Image fill amount when Set is called.
 */
using UnityEngine;
using UnityEngine.UI;

using RaldeFen.Variables;

namespace RaldeFen.UI
{
    [RequireComponent(typeof(Image))]
    public class SetFillAmountFromFloatVariable : MonoBehaviour
    {
        public FloatVariable FloatVariable;

        private Image _image;

        public void Set()
        {
            // The Image is looked up on the first Set and cached afterwards.
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }

            _image.fillAmount = FloatVariable.Value;
        }
    }
}
