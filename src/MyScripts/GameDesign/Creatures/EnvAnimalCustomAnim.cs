/*
 * Relays parameterless calls from an object to the EnvAnimalController on itself or a parent,
 * starting or stopping its custom movement and playing a random sound. Each call does nothing if
 * Start found no controller.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    public class EnvAnimalCustomAnim : MonoBehaviour
    {
        private EnvAnimalController envAnimalController;

        private void Start()
        {
            envAnimalController = GetComponentInParent<EnvAnimalController>();
        }

        public void CustomMoveStart()
        {
            if (envAnimalController != null)
                envAnimalController.CustomMoveToggle(true);
        }

        public void CustomMoveEnd()
        {
            if (envAnimalController != null)
                envAnimalController.CustomMoveToggle(false);
        }

        public void CustomSfx()
        {
            if (envAnimalController != null)
                envAnimalController.CustomSfxPlay();
        }
    }
}
