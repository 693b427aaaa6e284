using UnityEngine;

public static class RendererExtensions
{
    /// <summary>
    /// True while the renderer's object is inside the camera's view.
    /// </summary>
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
    {
        Vector3 viewport = camera.WorldToViewportPoint(renderer.transform.position);
        return viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1;
    }
}
