// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): current, pixelDragThreshold, and "pointer over UI" while the host's finger is on a UI object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        // Host API: true while the host's finger is down on a UI object (the only pointer there is).
        public static bool pointerOverUI;

        [SerializeField]
        private int m_DragThreshold = 10;

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        // The first enabled EventSystem, as Unity's; null when the scene has none.
        public static EventSystem current
        {
            get
            {
                m_EventSystems.RemoveAll(es => es == null);
                return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverUI;
        }

        private void OnEnable()
        {
            if (!m_EventSystems.Contains(this))
                m_EventSystems.Add(this);
        }

        private void OnDisable()
        {
            m_EventSystems.Remove(this);
        }
    }
}
