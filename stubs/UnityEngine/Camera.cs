// A plain stand-in for the Unity engine, which does not run here and is not rebuilt:
// a perspective camera, raycasts against unit boxes, and the blank components of the scene.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int pixelWidth = 1280, pixelHeight = 720;

        public static Camera main
        {
            // Unlike Unity, which takes the first enabled camera tagged MainCamera, this stub
            // takes the first Camera on any active object, whatever its tag or enabled flag.
            get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        float focalLength { get { return pixelHeight / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360); } }

        // Pixels from the bottom left corner; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            return new Vector3(pixelWidth / 2f + local.x / local.z * focalLength,
                pixelHeight / 2f + local.y / local.z * focalLength, local.z);
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            var direction = new Vector3(point.x - pixelWidth / 2f, point.y - pixelHeight / 2f, focalLength);
            return new Ray(transform.position, transform.rotation * (direction / direction.magnitude));
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        // Hits the nearest active BoxCollider, a unit box on its object.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            // Every BoxCollider is a unit cube at its object's position and rotation here; Unity
            // uses the collider's size and center and the object's scale.
            foreach (var box in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider>()))
            {
                if (box == null || !box.enabled) continue;
                var inverse = Quaternion.Inverse(box.transform.rotation);
                var origin = inverse * (ray.origin - box.transform.position);
                var direction = inverse * ray.direction;
                float near = 0f, far = float.MaxValue;
                float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (Math.Abs(o[i]) > 0.5f) far = -1f;
                        continue;
                    }
                    float t1 = (-0.5f - o[i]) / d[i], t2 = (0.5f - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hit.distance)
                    hit = new RaycastHit { transform = box.transform, distance = near };
            }
            return hit.transform != null;
        }
    }

    public class BoxCollider : Behaviour { }

    public class Material : Object { }

    public class MeshRenderer : Behaviour
    {
        public Material material;
    }

    // Particles are not drawn here.
    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Sprite : Object { }

    public class SerializeField : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    // A plain stand-in of the phone: builder calls are kept on the object, statics answer by
    // name, and startActivity prints what would be shared.
    public class AndroidJavaObject
    {
        string className;
        string calls = "";

        public AndroidJavaObject(string className) { this.className = className; }

        /// <summary>
        /// No Java is called: the call is only recorded as text and the object itself is returned,
        /// where Unity would run the Java method.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            calls += (calls == "" ? "" : ", ") + methodName + " " + string.Join(" ", args);
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity") Debug.Log("shared: " + args[0]);
        }

        public override string ToString() { return className + " [" + calls + "]"; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(string) ? (T)(object)fieldName : (T)(object)new AndroidJavaObject(fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return new AndroidJavaObject(methodName).Call<T>("of", args);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
