/*
 * Drives the scene from typed commands. Main prints the screen after Start (build plus one frame),
 * then passes each line to Run until input ends or a line reads quit. Run either sets the engine's
 * Input fields or calls a shown UI component's handler, steps one or more frames, and returns
 * Screen's text. Input.EndFrame clears mouse movement and keys after every step, so key and look
 * last exactly one frame. The mouse button stays down until set back, which is why fire and hold
 * release it themselves.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Unity's part at play time: steps the player loop on typed commands, one a line, as a person or
// Unity's event system would play them, and prints what the screen shows after each.
public static class Program {
    public static void Main() {
        Console.Write(Start());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            Console.Write(Run(line));
        }
    }

    // Loads the scene and runs its first frame
    public static string Start() {
        MainScene.Build();
        Frames(1);
        return Screen();
    }

    public static string Run(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
            return "";
        }
        string path = words.Length > 1 ? words[1] : "";
        // Parsing starts at the second word, so the path is parsed too. For example, "slide FPS
        // 30" gives [NaN, 30], which is why slide checks numbers[1]; "look 3 -1" gives [3, -1].
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        switch (words[0]) {
            // When a guard fails, control drops to the case below that names the command, which
            // returns an error without stepping any frame.
            case "click" when Find<Button>(path) is Button button:
                button.onClick.Invoke();
                Frames(1);
                break;
            case "hover" when Find<IPointerEnterHandler>(path) is IPointerEnterHandler handler:
                handler.OnPointerEnter(new PointerEventData());
                Frames(1);
                break;
            case "leave" when Find<IPointerExitHandler>(path) is IPointerExitHandler handler:
                handler.OnPointerExit(new PointerEventData());
                Frames(1);
                break;
            case "slide" when Find<Slider>(path) is Slider slider && numbers.Length == 2 && !float.IsNaN(numbers[1]):
                slider.value = numbers[1];
                Frames(1);
                break;
            // The parse is case-sensitive and also accepts a number, so "key 1" gives Tab.
            case "key" when Enum.TryParse(path, out KeyCode key):
                Input.keyDown = key;
                Frames(1);
                break;
            case "look" when numbers.Length == 2 && !numbers.Any(float.IsNaN):
                Input.mouseX = numbers[0];
                Input.mouseY = numbers[1];
                Frames(1);
                break;
            case "fire":
                // The first frame sees a new press (GetMouseButtonDown). The release frame then
                // resets the engine's memory of the button, so the next fire counts as a new
                // press.
                Input.mouseButton = true;
                Frames(1);
                Input.mouseButton = false;
                Frames(1);
                break;
            case "hold" when numbers.Length == 1 && numbers[0] >= 0:
                Input.mouseButton = true;
                // 0.5 seconds gives 0.5 / 0.02 = 25 frames with the button down. hold 0 steps no
                // frame at all, so the press is never seen.
                Frames(Mathf.RoundToInt(numbers[0] / Time.deltaTime));
                Input.mouseButton = false;
                break;
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                Frames(Mathf.RoundToInt(numbers[0] / Time.deltaTime));
                break;
            // Only a failed guard reaches this line; fire has no guard and never fails.
            case "click" or "hover" or "leave" or "slide" or "key" or "look" or "hold" or "wait":
                return $"cannot {line.Trim()}: nothing shown by that name, or not a number\n";
            default:
                return $"unknown command: {words[0]} (click, hover, leave, slide, key, look, fire, hold, wait, quit)\n";
        }
        return Screen();
    }

    static void Frames(int count) {
        for (int i = 0; i < count; i++) {
            PlayerLoop.Step();
        }
    }

    // A shown object of that name, or Parent/Child: active, and on no disabled canvas
    static T Find<T>(string path) where T : class {
        string[] names = path.Split('/');
        // FindObjectsOfType already drops inactive objects. The first match in creation order
        // wins.
        return Object.FindObjectsOfType<Transform>().Where(t => Named(t, names, names.Length - 1) && Shown(t))
            .Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>
    /// For "SettingsCanvas/Return", i starts at Return and then checks the parent against
    /// SettingsCanvas. A single name matches whatever its ancestors are.
    /// </summary>
    static bool Named(Transform t, string[] names, int i) => t != null && t.gameObject.name == names[i] && (i == 0 || Named(t.parent, names, i - 1));

    /// <summary>
    /// An object without a Canvas gives null, which is not false, so only a disabled Canvas on the
    /// object or an ancestor hides it.
    /// </summary>
    static bool Shown(Transform t) => t == null || t.GetComponent<Canvas>()?.enabled != false && Shown(t.parent);

    public static string Screen() {
        var screen = new StringBuilder($"cursor: {(Cursor.lockState == CursorLockMode.Locked ? "locked" : "free")}, {(Cursor.visible ? "shown" : "hidden")}\n");
        foreach (var canvas in Object.FindObjectsOfType<Canvas>().Where(c => c.enabled)) {
            screen.AppendLine(canvas.gameObject.name);
            Show(canvas.transform, "  ", screen);
        }
        // The first active camera; indexing throws if there is none.
        Transform cam = Object.FindObjectsOfType<Camera>()[0].transform;
        foreach (var target in Object.FindObjectsOfType<SphereCollider>()) {
            // The target's offset expressed in camera axes. A target straight ahead, such as (0,
            // 1.6, 15) from an unrotated camera at (0, 1.6, 0), prints 0.0° right, 0.0° up.
            Vector3 v = Quaternion.Inverse(cam.rotation) * (target.transform.position - cam.position);
            screen.AppendLine(FormattableString.Invariant($"{target.gameObject.name}: {Degrees(v.x, v.z):0.0}° right, {Degrees(v.y, MathF.Sqrt(v.x * v.x + v.z * v.z)):0.0}° up"));
        }
        if (AudioSource.played.Count > 0) {
            screen.AppendLine("sounds: " + string.Join(", ", AudioSource.played.Select(c => c.name)));
            // Clearing here makes each screen show only the sounds played since the previous one.
            AudioSource.played.Clear();
        }
        return screen.ToString();
    }

    static float Degrees(float y, float x) => MathF.Atan2(y, x) * 180 / MathF.PI;

    static void Show(Transform parent, string indent, StringBuilder screen) {
        foreach (Transform t in parent) {
            GameObject g = t.gameObject;
            // Skipping an inactive object also hides all of its children.
            if (!g.activeSelf) {
                continue;
            }
            string line = g.name;
            // A button prints as one line, name [caption], and its children are not walked.
            if (g.GetComponent<Button>() != null) {
                screen.AppendLine($"{indent}{line} [{g.GetComponentInChildren<TextMeshProUGUI>().text}]");
                continue;
            }
            var text = g.GetComponent<TextMeshProUGUI>();
            var slider = g.GetComponent<Slider>();
            var image = g.GetComponent<RawImage>();
            line += text != null ? $": \"{text.text}\"" : slider != null ? $": {slider.value}" : "";
            line += image != null && image.color.r < 1 ? " (shaded)" : "";
            line += t.localScale.x != 1 ? FormattableString.Invariant($" (scale {t.localScale.x:0.00})") : "";
            // A plain container prints nothing and adds no indent, so its children appear at its
            // parent's level.
            bool shows = text != null || slider != null || image != null;
            if (shows) {
                screen.AppendLine(indent + line);
            }
            Show(t, shows ? indent + "  " : indent, screen);
        }
    }
}
