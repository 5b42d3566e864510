// Stand-in for the Unity engine (UnityEngine): ParticleSystem and its renderer; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
    }

    public class ParticleSystemRenderer : Renderer { }
}
