/*
 * Scrolls a content rect vertically by mouse drag and resets it to the top whenever it is enabled.
 * BeginDrag records the pointer, and each OnDrag adds the pointer's y movement since the last
 * call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HowToPlayScroll : MonoBehaviour{

    [SerializeField] private RectTransform _scrollable;
    [SerializeField] private GameObject _scrollArea;

    protected void OnEnable() {
        ScrollBackToTop();
    }

    public void ScrollBackToTop() {
        var scrollableAnchoredPos = _scrollable.anchoredPosition;
        scrollableAnchoredPos.y = 0;
        _scrollable.anchoredPosition = scrollableAnchoredPos;
    }

    private Vector3 _lastMousePos;
    public void BeginDrag() {
        _lastMousePos = Input.mousePosition;
    }

    public void OnDrag() {
        var scrollableAnchoredPos = _scrollable.anchoredPosition;

        var myTransform = (RectTransform) transform;

        var currentMousePos = Input.mousePosition;
        var scrollDiff = currentMousePos - _lastMousePos;
        // The offset is clamped from 0 up to content height minus viewport height, and never below
        // 0. Content 800 tall in a 500 view scrolls from 0 to 300.
        scrollableAnchoredPos.y = Mathf.Clamp(scrollableAnchoredPos.y + scrollDiff.y, 0, Mathf.Max(0, _scrollable.sizeDelta.y - myTransform.sizeDelta.y));

        _scrollable.anchoredPosition = scrollableAnchoredPos;
        _lastMousePos = currentMousePos;
    }
}
