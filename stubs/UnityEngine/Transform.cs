// Stand-in for the Unity engine (UnityEngine): Transform. World position is the parent's position
// plus localPosition (parent rotation and scale do not move children); rotations compose.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = (object)m_Parent == null ? value : value - m_Parent.position; }
        }

        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// Setting keeps the world position and rotation; the object may become (in)active in hierarchy.
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (ReferenceEquals(m_Parent, value)) return;
                bool was = gameObject.Live();
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Detach();
                if ((object)value != null) Attach(value);
                position = worldPosition;
                rotation = worldRotation;
                Engine.ActiveChanged(gameObject, was);
            }
        }

        internal void Attach(Transform parent)
        {
            m_Parent = parent;
            parent.m_Children.Add(this);
        }

        internal void Detach()
        {
            if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = null;
        }

        public int childCount { get { return m_Children.Count; } }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
        /// whereas Unity throws its own "Transform child out of bounds" exception.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }
    }
}
