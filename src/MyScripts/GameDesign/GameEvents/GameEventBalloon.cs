/*
 * Floats a set of balloon transforms upward once StartVfx is called, and plays one visual effect
 * at this object's position after a random delay of 0.5 to 2 seconds. Until StartVfx runs, Update
 * does nothing.
 */
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventBalloon : MonoBehaviour
    {
        [SerializeField] private Transform[] _balloons;
        [SerializeField] private float _moveSpeed = 2f;

        private bool _moveBalloons;
        private float _randomSpeed;

        public void StartVfx()
        {
            _randomSpeed = Random.Range(-1, 1);
            Invoke(nameof(CallFx), Random.Range(0.5f, 2f));
            _moveBalloons = true;
        }

        private void CallFx()
        {
            VfxSystem.Instance.CallVFx(3, transform.position, Quaternion.identity);
        }

        private void Update()
        {
            if (!_moveBalloons) { return; }

            for (int i = 0; i < _balloons.Length; i++)
            {
                // Each balloon rises along its own up axis. The single random offset is added to
                // _moveSpeed, so all balloons move at the same rate.
                _balloons[i].Translate(Vector3.up * Time.deltaTime * (_moveSpeed + _randomSpeed), Space.Self);
            }
        }
    }
}
