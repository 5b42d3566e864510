// Stand-in for the Unity engine (UnityEngine): LineRenderer, which keeps the points of its line.
namespace UnityEngine
{
    public class LineRenderer : Behaviour
    {
        internal Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }
}
