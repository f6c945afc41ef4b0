// Stand-in for the Unity engine, not Unity's code: input fed by the host, camera rays, sphere raycasts,
// files, assets and sound with no device, written from what the aim trainer's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    public enum KeyCode { None, Tab, Escape }

    public enum CursorLockMode { None, Locked }

    public static class Cursor {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    // The host feeds the mouse and keys for each frame; movement and keys last one frame
    public static class Input {
        public static Vector3 mousePosition;
        public static float mouseX, mouseY;
        public static bool mouseButton;
        public static KeyCode keyDown;
        static bool mouseButtonBefore;

        public static float GetAxisRaw(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;

        public static bool GetMouseButton(int button) => button == 0 && mouseButton;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButton && !mouseButtonBefore;

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;

        internal static void EndFrame() {
            mouseButtonBefore = mouseButton;
            mouseX = mouseY = 0;
            keyDown = KeyCode.None;
        }
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public float aspect = 16f / 9;

        // A perspective ray from the camera through that point of the view (0 to 1 across and up)
        public Ray ViewportPointToRay(Vector3 position) {
            float slope = MathF.Tan(fieldOfView * MathF.PI / 360);
            var direction = new Vector3((2 * position.x - 1) * slope * aspect, (2 * position.y - 1) * slope, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public struct RaycastHit {
        public Collider collider;
        public float distance;
    }

    public static class Physics {
        // The nearest active sphere in front of the ray
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var sphere in Object.FindObjectsOfType<SphereCollider>()) {
                Vector3 scale = sphere.transform.lossyScale, toCenter = sphere.transform.position - ray.origin;
                float radius = sphere.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
                float along = Vector3.Dot(toCenter, ray.direction), apart = Vector3.Dot(toCenter, toCenter) - along * along;
                float distance = along - MathF.Sqrt(radius * radius - apart);
                if (apart <= radius * radius && distance >= 0 && distance < hitInfo.distance) {
                    hitInfo = new RaycastHit { collider = sphere, distance = distance };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component {
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Application {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AimTrainer");

        // A folder of this user's by default; the host may point it elsewhere
        public static string persistentDataPath {
            get {
                Directory.CreateDirectory(path);
                return path;
            }
            set => path = value;
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    public static class JsonUtility {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources {
        // Every .asset in Resources/<path> beside the program, in file-name order: m_Name and one field a line
        public static T[] LoadAll<T>(string path) where T : Object {
            var files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path), "*.asset").OrderBy(f => f, StringComparer.Ordinal);
            return files.Select(file => {
                T asset = Activator.CreateInstance<T>();
                foreach (var line in File.ReadLines(file).Where(l => l.Contains(": "))) {
                    string key = line.Substring(0, line.IndexOf(':')).Trim(), value = line.Substring(line.IndexOf(':') + 1).Trim();
                    FieldInfo field = typeof(T).GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (key == "m_Name") {
                        asset.name = value;
                    } else if (field != null) {
                        field.SetValue(asset, field.FieldType == typeof(bool) ? value == "1" : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                    }
                }
                return asset;
            }).ToArray();
        }
    }

    // A blank placeholder holds no samples
    public class AudioClip : Object {
        public float length;
    }

    // With no sound device, playing records the clip so that the host can show it
    public class AudioSource : Behaviour {
        public static readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public float volume = 1;

        public void Play() => played.Add(clip);
    }

    public class Canvas : Behaviour {
    }
}
