// Stand-in for the Unity engine's rendering, camera and physics classes (Camera, Ray, RaycastHit,
// Physics, Collider, Mesh, renderers, LineRenderer, TextMesh, Animator, ParticleSystem, Sprite,
// Texture, Material): nothing is drawn; they hold what the game sets on them, and an Animator plays
// the length of the clip that the scene gives it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetInt(string name, int value) { ints[name] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public List<Vector3> uv3 = new List<Vector3>();

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv3.Clear();
        }
        public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
        public void SetTriangles(List<int> t, int submesh) { triangles = t.ToArray(); }
        public void SetUVs(int channel, List<Vector3> uvs) { uv3 = new List<Vector3>(uvs); }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        Material instance;
        /// <summary>As Unity: the renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get { return instance ?? (instance = new Material { color = sharedMaterial.color, mainTexture = sharedMaterial.mainTexture, ints = new Dictionary<string, int>(sharedMaterial.ints) }); }
            set { instance = value; }
        }
        public Material[] materials = new Material[0];
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] points = new Vector3[2];

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>
    /// Holds its parameters; a trigger plays the clip that the scene gives it (clipLength seconds),
    /// whose end event calls clipEndEvent on the object's behaviours (PlayerLoop).
    /// </summary>
    public class Animator : Behaviour
    {
        internal static readonly List<Animator> playing = new List<Animator>();

        public Dictionary<string, int> integers = new Dictionary<string, int>();

        public string trigger;
        public float clipLength;
        public string clipEndEvent;
        internal float clipEnd;

        public void SetInteger(string name, int value) { integers[name] = value; }
        public void SetTrigger(string name)
        {
            trigger = name;
            if (clipLength > 0f)
            {
                clipEnd = Time.time + clipLength;
                playing.Remove(this);
                playing.Add(this);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule();

        public class MainModule
        {
            public float duration;
            public MinMaxCurve startLifetime = new MinMaxCurve();
        }

        public class MinMaxCurve
        {
            public float constant;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    /// <summary>Looks straight down: screen = world x, z relative to the camera, plus half the screen size.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Object.FindObjectOfType<Camera>(); }
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 c = transform.position;
            return new Vector3(world.x - c.x + Screen.width / 2f, world.z - c.z + Screen.height / 2f, c.y - world.y);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Vector3 c = transform.position;
            return new Ray(new Vector3(screen.x - Screen.width / 2f + c.x, c.y, screen.y - Screen.height / 2f + c.z), new Vector3(0, -1, 0));
        }
    }

    public static class Physics
    {
        /// <summary>Hits the plane y = 0 under an active collider.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Collider col = Object.FindObjectOfType<Collider>();
            if (col == null || !col.enabled || ray.direction.y >= 0f)
            {
                return false;
            }
            float t = -ray.origin.y / ray.direction.y;
            hit.point = ray.origin + ray.direction * t;
            hit.collider = col;
            return true;
        }
    }
}
