/*
 * Keeps replaying random fireworks from a pool. Each time the countdown runs out, it resets the
 * countdown and relaunches one firework object by switching it off and back on.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventFireworks : MonoBehaviour
    {
        [SerializeField] private GameObject[] _fireworks;

        private int _next;
        private int _last = -1;

        private float _timerToNext;

        private void Update()
        {
            _timerToNext -= Time.deltaTime;

            if (_timerToNext <= 0)
            {
                _timerToNext = Random.Range(1, 2);
                PlayVfx();
            }
        }
        
        private void PlayVfx()
        {
            // Redraws until the pick differs from the previous one. The length check stops an
            // endless loop when the pool holds only one firework.
            do
            {
                _next = Random.Range(0, _fireworks.Length);
            } while (_next == _last && _fireworks.Length > 1);

            _last = _next;
            
            _fireworks[_next].SetActive(false);
            _fireworks[_next].SetActive(true);
        }
    }
}
