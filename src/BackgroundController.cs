using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    public CanvasGroup[] CanvasesToMatch;
    private CanvasGroup _canvasGroup;
    
    // Start is called before the first frame update
    void Start()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        // Takes the highest alpha among the groups. An empty array leaves the background fully
        // transparent.
        float alpha = 0f;
        foreach (var canvas in CanvasesToMatch)
        {
            alpha = Mathf.Max(canvas.alpha, alpha);
        }

        _canvasGroup.alpha = alpha;
    }
}
