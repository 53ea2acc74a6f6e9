// Engine stand-in (not the engine): input, screen, camera, 2D physics, application, PlayerPrefs,
// Resources, sprites, textures and the other host-facing parts that the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        public string text { get; set; }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();
    }

    public static class Input
    {
        private static readonly bool[] held = new bool[3];
        private static readonly bool[] pressedThisFrame = new bool[3];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return pressedThisFrame[button]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>Host: a mouse button goes down or up; Down is true for the next frame.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !held[button]) pressedThisFrame[button] = true;
            held[button] = down;
        }

        /// <summary>Host: a key is pressed for the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void EndFrame()
        {
            Array.Clear(pressedThisFrame, 0, 3);
            keys.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            Array.Clear(held, 0, 3);
            mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; } = true;
        /// <summary>
        /// This is always 1920 by 1080, even after SetResolution, whereas Unity reports the
        /// display's actual mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

        /// <summary>
        /// The change takes effect at once here, whereas Unity applies it when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main
        {
            get
            {
                Camera found = null;
                foreach (GameObject go in Engine.SceneObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    // With no MainCamera tag this still returns the first active camera, and
                    // enabled is not checked, whereas Unity's Camera.main gives only an enabled
                    // camera tagged MainCamera and otherwise null.
                    if (c != null && go.activeInHierarchy && (found == null || go.tag == "MainCamera")) found = c;
                }
                return found;
            }
        }

        private float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // This assumes an unrotated orthographic camera looking along +z, whereas Unity uses
            // the camera's own rotation and projection.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        internal float distance;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, float.PositiveInfinity);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // Active box colliders crossed by the segment (sizes scaled by localScale), nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            float length = direction.magnitude;
            Vector2 dir = length > 0 ? direction * (1 / length) : Vector2.zero;
            float reach = length > 0 ? distance : 0;
            foreach (GameObject go in Engine.SceneObjects())
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                // Only BoxCollider2D is tested, with no rotation, collider offset or layers,
                // unlike Unity, which tests every 2D collider and applies layer masks.
                if (box == null || !box.enabled || !go.activeInHierarchy || go.isAsset) continue;
                Vector3 centre = go.transform.position;
                Vector3 scale = go.transform.localScale;
                float halfX = Math.Abs(box.size.x * scale.x) / 2, halfY = Math.Abs(box.size.y * scale.y) / 2;
                if (!Slab(origin.x, dir.x, centre.x - halfX, centre.x + halfX, out float inX, out float outX)) continue;
                if (!Slab(origin.y, dir.y, centre.y - halfY, centre.y + halfY, out float inY, out float outY)) continue;
                float enter = Math.Max(Math.Max(inX, inY), 0), exit = Math.Min(outX, outY);
                if (enter < exit && enter <= reach) hits.Add(new RaycastHit2D { collider = box, distance = enter });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static bool Slab(float start, float dir, float min, float max, out float enter, out float exit)
        {
            enter = float.NegativeInfinity;
            exit = float.PositiveInfinity;
            if (Math.Abs(dir) < 1e-9f) return start > min && start < max;
            float a = (min - start) / dir, b = (max - start) / dir;
            enter = Math.Min(a, b);
            exit = Math.Max(a, b);
            return true;
        }
    }

    public static class Application
    {
        private static string dataPathValue;

        /// <summary>Full path of Assets/ under the current directory, unless set.</summary>
        public static string dataPath
        {
            get { return dataPathValue ?? Path.GetFullPath("Assets"); }
            set { dataPathValue = value; }
        }

        public static string productName { get; set; } = "Picross";
        public static bool isEditor { get; set; }

        /// <summary>
        /// This only raises Engine.QuitRequested for the host to act on, whereas Unity closes the
        /// player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>Kept in a plain text file in the user's configuration folder.</summary>
    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", Application.productName, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return values;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
            return values;
        }

        private static void Write(string key, string value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Each set writes the file at once, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            return Read().TryGetValue(key, out string v) ? v : defaultValue;
        }

        /// <summary>
        /// Line breaks become spaces, so a stored string can come back changed, whereas Unity keeps
        /// it as given.
        /// </summary>
        public static void SetString(string key, string value) { Write(key, value.Replace("\n", " ")); }

        public static void DeleteAll()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Object
    {
        private readonly Color[] pixels;

        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            return pixels[y * width + x];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        public void Apply() { }

        // Row 0 of the texture is the bottom row of the picture.
        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = ToByte(c.r); data[i + 1] = ToByte(c.g); data[i + 2] = ToByte(c.b); data[i + 3] = ToByte(c.a);
                }
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        internal static Texture2D DecodePNG(byte[] bytes)
        {
            var image = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            var texture = new Texture2D(image.Width, image.Height, TextureFormat.RGBA32, false);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    texture.SetPixel(x, y, new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f));
                }
            return texture;
        }

        private static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255); }
    }

    public class Sprite : Object
    {
        private Texture2D textureValue;

        /// <summary>A blank opaque placeholder when the sprite has no image.</summary>
        [XmlIgnore]
        public Texture2D texture
        {
            get
            {
                if (textureValue == null)
                {
                    textureValue = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                    textureValue.SetPixel(0, 0, Color.white);
                }
                return textureValue;
            }
            set { textureValue = value; }
        }
    }

    public class Material
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetFloat(string name, float value) { values[name] = value; }
    }

    public class SpriteRenderer : Behaviour
    {
        private Material materialValue;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Material material { get { return materialValue ?? (materialValue = new Material()); } }
    }

    public class ParticleSystem : Component { }

    /// <summary>Loads from Assets/Resources under Application.dataPath.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            path = path.TrimEnd('/');
            if (typeof(T) == typeof(GameObject))
                return prefabs.TryGetValue(path, out GameObject prefab) ? (T)(Object)prefab : null;
            string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder)) return null;
            string file = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && Accepts(typeof(T), f));
            return file == null ? null : (T)LoadFile(typeof(T), file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path.TrimEnd('/'));
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Accepts(typeof(T), f)).Select(f => (T)LoadFile(typeof(T), f)).ToArray();
        }

        private static bool Accepts(Type type, string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (type == typeof(Sprite)) return extension == ".png";
            return extension == ".xml" || extension == ".txt";
        }

        private static Object LoadFile(Type type, string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            // A new TextAsset or Sprite is made on each call, whereas Unity returns the same asset
            // object each time; only the XML assets below are shared.
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
            if (type == typeof(Sprite)) return new Sprite { name = name, texture = Texture2D.DecodePNG(File.ReadAllBytes(file)) };
            // Assets such as the palette: one instance each, as the engine shares them.
            string key = type.FullName + ":" + file;
            if (!cache.TryGetValue(key, out Object asset))
            {
                using (var stream = File.OpenRead(file))
                    asset = (Object)new XmlSerializer(type).Deserialize(stream);
                asset.name = name;
                cache[key] = asset;
            }
            return asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The current scene is unloaded at the end of the frame and the next one built.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>The namespace the scripts import; they call none of its members.</summary>
    public static class Assert { }
}
