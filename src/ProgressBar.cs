/*
 * Shows progress by scaling the attached Image's RectTransform along x, relative to the x scale it
 * had in Awake. SetProgress clamps the value to the min/max range and may invert it. It then
 * writes the scale, leaving y and z as they were in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ProgressBar : MonoBehaviour
{
    [Space(10)]
    [Range(0, 1)]
    [SerializeField]
    private float minValue;

    [Range(0, 1)]
    [SerializeField]
    private float maxValue = 1f;

    [Tooltip("If inverse is true - the progress = 1 - progress")] 
    public bool isInverse;

    private Image _image;

    private float _startScale;
    private Vector3 _scale;

    public Image Image
    {
        get { return _image; }
    }

    void Awake()
    {
        _image = GetComponent<Image>();
        _startScale =_image.rectTransform.localScale.x;
        _scale = _image.rectTransform.localScale;
	}

    public void SetProgress(float progress)
    {
        // Example: minValue 0.2, maxValue 1, isInverse true and startScale 2. A progress of 0.1
        // clamps to 0.2, inverts to 0.8 and gives an x scale of 1.6.
        progress = Mathf.Clamp(progress, minValue, maxValue);

		if (isInverse)
        {
            progress = 1 - progress;
        }

		_scale.x = _startScale * progress;
        // Before Awake has run, _image is null and the scale is not written.
        if (_image)
        {
            _image.rectTransform.localScale = _scale;
        }
	}
}
