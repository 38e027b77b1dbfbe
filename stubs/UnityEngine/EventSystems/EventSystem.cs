// Stand-in for UnityEngine.EventSystems.EventSystem: the current (first enabled) event system, the
// selected UI object, and RaycastAll, which finds the active UI graphics whose rectangle holds a screen point.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The current system and the selection are kept by hand. RaycastAll tests screen rectangles
    /// directly, not through Unity's raycasters and canvases.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> Systems = new List<EventSystem>();
        static EventSystem() => Host.ResetStatics += () => Systems.Clear();

        [NonSerialized] private GameObject _selected;

        public static EventSystem current
        {
            get => Systems.Count > 0 ? Systems[0] : null;
            set
            {
                Systems.Remove(value);
                if (value != null) Systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject => _selected;
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            alreadySelecting = true;
            _selected = selected;
            alreadySelecting = false;
        }

        /// <summary>The active graphics under eventData.position, topmost (last drawn) first; a graphic's
        /// rectangle is its RectTransform's sizeDelta, scaled, centred on its position.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Vector2 p = eventData.position;
            IEnumerable<GameObject> drawOrder = GameObject.AllInScenes().Where(g => g.transform.parent == null).SelectMany(g => g.SelfAndDescendants());
            foreach (GameObject go in drawOrder.Reverse())
            {
                if (!(go.transform is RectTransform rt) || !go.GetComponents<Graphic>().Any(g => g.isActiveAndEnabled)) continue;
                Vector3 centre = rt.position, scale = rt.lossyScale;
                // Centring on position assumes a pivot of 0.5, and rotation is not applied;
                // Unity's raycast uses the rectangle's actual corners.
                float halfW = Math.Abs(rt.sizeDelta.x * scale.x) / 2f, halfH = Math.Abs(rt.sizeDelta.y * scale.y) / 2f;
                if (Math.Abs(p.x - centre.x) <= halfW && Math.Abs(p.y - centre.y) <= halfH)
                    raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }

        protected override void OnEnable()
        {
            if (!Systems.Contains(this)) Systems.Add(this);
        }

        protected override void OnDisable() => Systems.Remove(this);
    }
}
