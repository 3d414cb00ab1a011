/*
 * Animates a RectTransform by interpolating from the pose captured at construction towards a
 * target. Each call therefore sets the property outright instead of stepping from its current
 * value, and the same f always gives the same result. Unity's Lerp clamps f to the range 0 to 1,
 * with 0 meaning the original pose and 1 the target. The combined methods apply position, rotation
 * and scale with one shared f.
 */
using UnityEngine;

public class RectTransformLerper
{
    private readonly Vector2 _originalAnchoredPosition;
    private readonly Vector3 _originalLocalPosition;
    private readonly Vector3 _originalPosition;
    private readonly Vector3 _originalLocalScale;
    private readonly Quaternion _originalLocalRotation;
    private readonly RectTransform _transform;

    public RectTransformLerper(RectTransform t)
    {
        _transform = t;
        _originalAnchoredPosition = t.anchoredPosition;
        _originalLocalPosition = t.localPosition;
        _originalPosition = t.position;
        _originalLocalScale = t.localScale;
        _originalLocalRotation = t.localRotation;
    }

    /// <summary>
    /// The Transform is cast, so a Transform that is not a RectTransform throws
    /// InvalidCastException.
    /// </summary>
    public RectTransformLerper( Transform transform ) : this( (RectTransform)transform ) { }

    public void LerpAnchoredPosition(Vector2 target, float f)
    {
        // Example: an original of (0,0), a target of (100,0) and f = 0.25 set the anchored
        // position to (25,0).
        _transform.anchoredPosition = Vector2.Lerp(_originalAnchoredPosition, target, f);
    }

    public void LerpLocalPosition(Vector3 target, float f)
    {
        _transform.localPosition = Vector3.Lerp(_originalLocalPosition, target, f);
    }
	
	public void LerpPosition(Vector3 target, float f)
    {
        _transform.position = Vector3.Lerp(_originalPosition, target, f);
    }

    public void LerpLocalScale(Vector3 target, float f)
    {
        _transform.localScale = Vector3.Lerp(_originalLocalScale, target, f);
    }

    public void LerpLocalRotation(Quaternion target, float f)
    {
        // Quaternion.Lerp normalises the blend, so f = 0.5 gives a rotation halfway between the
        // original and the target.
        _transform.localRotation = Quaternion.Lerp(_originalLocalRotation, target, f);
    }

    /// <summary>
    /// Anchored position is used for UI placement; LerpAllLocalPosition does the same with
    /// localPosition.
    /// </summary>
    public void LerpAllAnchoredPosition(Vector2 anchoredPosition, Quaternion localRotation, Vector3 localScale, float f)
    {
        LerpAnchoredPosition(anchoredPosition, f);
        LerpLocalRotation(localRotation, f);
        LerpLocalScale(localScale, f);
    }

    public void LerpAllLocalPosition(Vector3 localPosition, Quaternion localRotation, Vector3 localScale, float f)
    {
        LerpLocalPosition(localPosition, f);
        LerpLocalRotation(localRotation, f);
        LerpLocalScale(localScale, f);
    }
}
