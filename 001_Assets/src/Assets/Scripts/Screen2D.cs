/*
 * Converts lengths and points between screen pixels and world units of an orthographic camera,
 * whose screen height spans twice its orthographic size. There are two scales. The current one
 * uses Screen.height and the camera's present size, and the design one uses originScreenSize and
 * the size the camera had when registered. SetOrthographicCamera must run before
 * UpdateOrthographicSize or the camera-based point conversions.
 */
using UnityEngine;

// Перевод пикселей в мировые координаты ортографической камеры
public static class Screen2D
{
	// Размер экрана, под который сделана игра
    public static Vector2 originScreenSize = new Vector2(320, 480);

	// Половина высоты экрана в мировых координатах: текущая и заданная в сцене
    public static float orthographicSize = 5;
    public static float originOrthographicSize = 5;

    private static Camera camera;

    public static void SetOriginScreenSize(float width, float height)
    {
        originScreenSize = new Vector2(width, height);
    }

    public static void SetOrthographicCamera(Camera orthographicCamera)
    {
        camera = orthographicCamera;
        originOrthographicSize = camera.orthographicSize;
    }

    public static void UpdateOrthographicSize()
    {
        orthographicSize = camera.orthographicSize;
    }

    public static float GetScreenRatio()
    {
        return (float)Screen.width / Screen.height;
    }

    public static float GetOriginScreenRatio()
    {
        return originScreenSize.x / originScreenSize.y;
    }

	// Пиксели экрана -> мировые единицы (без смещения)
    public static float ScreenToWorld(float value)
    {
        // Size 5 on a 480-pixel-high screen gives 10/480 units per pixel, so 48 pixels are 1 unit.
        return value * 2 * orthographicSize / Screen.height;
    }

    public static Vector2 ScreenToWorld(Vector2 value)
    {
        return value * ScreenToWorld(1f);
    }

	// Пиксели исходного экрана -> мировые единицы
    public static float OriginScreenToWorld(float value)
    {
        return value * 2 * originOrthographicSize / originScreenSize.y;
    }

    public static Vector2 OriginScreenToWorld(Vector2 value)
    {
        return value * OriginScreenToWorld(1f);
    }

    public static float OriginWorldToScreen(float value)
    {
        return value / OriginScreenToWorld(1f);
    }

    public static Vector2 OriginWorldToScreen(Vector2 value)
    {
        return value / OriginScreenToWorld(1f);
    }

	// Точка экрана -> точка мира, видимая камерой
    public static Vector2 ScreenToWorldFromCam(Vector2 point)
    {
        // The point is measured from the screen centre, scaled, then moved by the camera position.
        // On 320x480 with size 5 and the camera at the origin, pixel (160,240) gives (0,0) and
        // (160,480) gives (0,5).
        return (Vector2)camera.transform.position + ScreenToWorld(point - new Vector2(Screen.width, Screen.height) * 0.5f);
    }

    public static Vector2 WorldToScreenFromCam(Vector2 point)
    {
        // Exact inverse of ScreenToWorldFromCam.
        return (point - (Vector2)camera.transform.position) / ScreenToWorld(1f) + new Vector2(Screen.width, Screen.height) * 0.5f;
    }
}
