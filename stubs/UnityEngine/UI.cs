// Stand-in for Unity UI, its events, the audio mixer, TextMesh Pro and DOTween, not their code:
// only what the aim trainer's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public abstract class UnityEventBase {
    }

    public class UnityEvent : UnityEventBase {
        event Action calls;

        public void AddListener(Action call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase {
        event Action<T0> calls;

        public void AddListener(Action<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI {
    public class Button : Behaviour {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value {
            get => current;
            // Unlike Unity's Slider, this setter neither clamps to a min and max nor rounds, so
            // any float is stored.
            set {
                if (current == value) {
                    return;
                }
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class RawImage : Behaviour {
        public Color color = new Color(1, 1, 1);
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
    }

    public interface IPointerEnterHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) {
            // Any name is accepted and gives true, while Unity gives false for a parameter that is
            // not exposed.
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace TMPro {
    public class TextMeshProUGUI : Behaviour {
        public string text;
    }
}

namespace DG.Tweening {
    public static class ShortcutExtensions {
        // Tweens localScale to the end value over the duration, in game time
        public static void DOScale(this Transform target, Vector3 endValue, float duration) => PlayerLoop.Run(null, Scale(target, endValue, duration));

        static IEnumerator Scale(Transform target, Vector3 endValue, float duration) {
            Vector3 start = target.localScale;
            for (float elapsed = Time.deltaTime; target != null; elapsed += Time.deltaTime) {
                yield return null;
                // This eases linearly, unlike DOTween's default ease.
                target.localScale = Vector3.Lerp(start, endValue, elapsed / duration);
                if (elapsed >= duration) {
                    yield break;
                }
            }
        }
    }
}
