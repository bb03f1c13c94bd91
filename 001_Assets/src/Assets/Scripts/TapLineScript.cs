/*
 * Draws a narrowing trail under the finger. While drawing is on and input is held, each frame adds
 * the touch point in world space and keeps only the last eight points; any other frame clears the
 * trail. The line renderer is rebuilt from the list every frame.
 */
using System.Collections.Generic;
using UnityEngine;

// След пальца при разрезании верёвки
public class TapLineScript : MonoBehaviour
{
	private LineRenderer lineRenderer;

	private List<Vector3> points = new List<Vector3>();

	private bool draw;

	public virtual void Awake()
	{
		lineRenderer = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		lineRenderer.SetWidth(0.08f, 0.02f);
		lineRenderer.material = new Material(Shader.Find("SimpleAlpha"));
		lineRenderer.SetVertexCount(0);
	}

	public void SetDraw(bool value)
	{
		draw = value;
	}

	// Последние точки касания, пока палец прижат
	public virtual void Update()
	{
		if (draw && CrossPlatform.GetInput())
		{
			points.Add(Screen2D.ScreenToWorldFromCam(CrossPlatform.GetFirstTouchPosition()));
			if (points.Count > 8)
				points.RemoveAt(0);
		}
		else
			points.Clear();
		lineRenderer.SetVertexCount(points.Count);
		for (int i = 0; i < points.Count; i++)
			lineRenderer.SetPosition(i, points[i]);
	}
}
