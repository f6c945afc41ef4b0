/*
 * Scales a UI element up when the pointer enters and back when it leaves, tweening with DOTween
 * over speed seconds. An optional hover sound plays on enter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ExpandOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField] private AudioClip hoverSound;
    [SerializeField] private float defaultScale = 1f;
    [SerializeField] private float hoverScale = 1.05f;
    [SerializeField] private float speed = 0.3f;
    private RectTransform rectTransform;
    void Start() {
        rectTransform = GetComponent<RectTransform>(); 
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (hoverSound != null) {
            SoundGUIManager.Instance.PlaySound(hoverSound, transform, 1f);
        }
        // Tweens to hoverScale on all axes, e.g. 1.05 grows the element by 5 percent.
        rectTransform.DOScale(new Vector3(hoverScale, hoverScale, hoverScale), speed);
    }

    public void OnPointerExit(PointerEventData eventData) {
        rectTransform.DOScale(new Vector3(defaultScale, defaultScale, defaultScale), speed);
    }
}
