// Stand-in for the Unity engine (UnityEngine): Camera, an orthographic mapping between world and screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.liveObjects())
                {
                    Camera c = go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        float pixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.y - c.y) * pixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / pixelsPerUnit + c.x, (p.y - Screen.height / 2f) / pixelsPerUnit + c.y, p.z + c.z);
        }

        public int cullingMask = -1;
        public RenderTexture targetTexture;

        /// <summary>The enabled cameras on active objects.</summary>
        public static Camera[] allCameras
        {
            get
            {
                var cameras = new System.Collections.Generic.List<Camera>();
                foreach (GameObject go in EngineHost.liveObjects())
                    foreach (Component c in go.m_components)
                        if (c is Camera cam && cam.isActiveAndEnabled) cameras.Add(cam);
                return cameras.ToArray();
            }
        }

        /// <summary>Nothing is drawn: the target stays blank.</summary>
        public void Render() { }

        /// <summary>(0,0) is the screen's bottom left and (1,1) its top right.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
    }
}
