// Stand-in for the Unity engine (UnityEngine): LayerMask, the layer names of the project.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The engine's built-in layers, and the game's "ui" layer as the first user layer.</summary>
        static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "ui" };

        /// <summary>-1 for a name no layer has.</summary>
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_layers, layerName); }
    }
}
