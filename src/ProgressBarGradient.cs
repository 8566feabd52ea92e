/*
 * Draws a progress bar by resizing the progressBar image and tinting it from lowColor through
 * midColor to highColor. The background image's height is used as the minimum width and its width
 * as the maximum; both are read once, on first use. SetProgress clamps the value, optionally
 * inverts it, stores it in progress and maps it onto that range.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent (typeof (Image))]
public class ProgressBarGradient : MonoBehaviour {
    public Image progressBar;

    private float minWidth;
    private float maxWidth;

    private Image _barBg;
    [Tooltip("If is inverse is TRUE - progress is calculated like  (1 - progress)")]
    public bool isInverse;

    public Color lowColor = Color.red;
    public Color midColor = Color.yellow;
    public Color highColor = Color.green;

    [Range(0,1)]
    public float progress;

    bool _inited;

    void Awake () {
        Init();
    }

    void Init()
    {
        if (!_inited)
        {
            _barBg = GetComponent<Image>();
            minWidth = _barBg.rectTransform.sizeDelta.y;
            maxWidth = _barBg.rectTransform.sizeDelta.x;
            _inited = true;
        }
    }

    public void SetProgress(float p){
        // Init also runs here so that calls made before Awake still have the sizes.
        Init();

        p = Mathf.Clamp01(p);

        if (isInverse)
        {
            p = 1 - p;
        }

        progress = p;
       
        // Example: a 200×20 background with p 0.5 gives width 110 and midColor; p 0 still leaves a
        // bar 20 wide.
        float width = (maxWidth - minWidth) * progress + minWidth;
        Vector2 new_size = new Vector2(width, minWidth);

        progressBar.rectTransform.sizeDelta = new_size;

        Color col;
        if(progress < 0.5){
            col = Color.Lerp(lowColor, midColor, progress*2);
        } else{
            col = Color.Lerp(midColor, highColor, (progress - 0.5f)*2);
        }
        progressBar.color = col;
    }

}
