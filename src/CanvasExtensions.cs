using UnityEngine;

public static class CanvasExtensions
{
    /// <summary>
    /// The anchored position on the canvas (centre at 0,0) of a world point seen by Camera.main.
    /// </summary>
    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 worldPosition)
    {
        Vector3 viewport = Camera.main.WorldToViewportPoint(worldPosition);
        Vector2 size = canvas.GetComponent<RectTransform>().sizeDelta;
        return new Vector2(viewport.x * size.x - size.x * 0.5f, viewport.y * size.y - size.y * 0.5f);
    }
}
