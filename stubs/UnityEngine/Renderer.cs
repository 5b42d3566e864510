// Stand-in for the Unity engine (UnityEngine): Renderer, with its own material and its sorting order; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [NonSerialized] Material m_material;
        public int sortingOrder;

        /// <summary>The renderer's own material, made on first use as the engine makes a copy for it.</summary>
        public Material material { get { return m_material != null ? m_material : (m_material = new Material()); } }
    }
}
