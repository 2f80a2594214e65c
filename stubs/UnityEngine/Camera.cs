// Stand-in for Unity: Camera (orthographic conversions between world, viewport and screen). Plain data holders and the behaviour the game's code relies on.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in cameras)
                    if (c != null && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                // a scene still waking: its cameras are there before their OnEnable
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        void OnEnable() { Physics2D.Register(cameras, this); }
        void OnDisable() { Physics2D.Unregister(cameras, this); }
        void OnDestroy() { Physics2D.Unregister(cameras, this); }

        // Conversions are those of an orthographic camera; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = orthographicSize * 2f;
            return new Vector3(local.x / (height * aspect) + 0.5f, local.y / height + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float height = orthographicSize * 2f;
            Vector3 local = new Vector3((position.x - 0.5f) * height * aspect, (position.y - 0.5f) * height, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
    }
}
