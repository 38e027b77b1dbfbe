using UnityEngine;
using UnityEngine.Events;

namespace MyScripts.GameDesign.Tourists
{
    public class TouristTownController : MonoBehaviour
    {
        
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
