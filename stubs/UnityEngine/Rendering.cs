// Stand-in for the Unity engine (UnityEngine): Renderer, Material, LineRenderer, TrailRenderer,
// ParticleSystem and Camera, as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public int renderQueue = 2000;
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material(Material source)
        {
            if (source == null) return;
            m_Name = source.m_Name;
            renderQueue = source.renderQueue;
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            m_Offsets.TryGetValue(propertyName, out Vector2 offset);
            return offset;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;
        bool m_Instanced;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }

        /// This renderer's own copy of the shared material, made on first use.
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name in this stub, whereas Unity appends "
                // (Instance)" to it.
                if (!m_Instanced) { m_Material = new Material(m_Material); m_Instanced = true; }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the array here; Unity needs the index below
            // positionCount and reports an error otherwise.
            if (index >= m_Positions.Length) System.Array.Resize(ref m_Positions, index + 1);
            m_Positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float time;
    }

    public class Camera : Behaviour
    {
        /// The first enabled camera on an active scene object.
        public static Camera main
        {
            get
            {
                // No tag is checked in this stub, unlike Unity, which returns only a camera tagged
                // MainCamera.
                foreach (GameObject go in Engine.objects)
                    if (go.InScene())
                        foreach (Component c in go.m_Components)
                            if (c is Camera camera && camera.enabled) return camera;
                return null;
            }
        }
    }
}
