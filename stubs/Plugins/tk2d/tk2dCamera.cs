// Stands in for 2D Toolkit's tk2dCamera: a pixel-per-meter orthographic camera with a zoom factor.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	private static tk2dCamera instance;

	[SerializeField] private float orthographicPixelsPerMeter = 100f;
	[SerializeField] private float zoomFactor = 1f;
	[SerializeField] private bool forceResolutionInEditor;
	[SerializeField] private Vector2 forceResolution = new Vector2(960f, 640f);

	private Rect screenExtents;

	public static tk2dCamera Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<tk2dCamera>();
			}
			return instance;
		}
	}

	public float ZoomFactor
	{
		get { return zoomFactor; }
		set
		{
			zoomFactor = Mathf.Max(value, 0.001f);
			UpdateCameraMatrix();
		}
	}

	public Vector2 TargetResolution
	{
		get { return forceResolutionInEditor ? forceResolution : new Vector2(Screen.width, Screen.height); }
	}

	public Rect ScreenExtents
	{
		get
		{
			UpdateCameraMatrix();
			return screenExtents;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		UpdateCameraMatrix();
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void UpdateCameraMatrix()
	{
		Vector2 resolution = TargetResolution;
		float width = resolution.x / orthographicPixelsPerMeter / zoomFactor;
		float height = resolution.y / orthographicPixelsPerMeter / zoomFactor;
		screenExtents = new Rect(-width * 0.5f, -height * 0.5f, width, height);
		Camera unityCamera = GetComponent<Camera>();
		if (unityCamera != null)
		{
			unityCamera.orthographic = true;
			unityCamera.orthographicSize = height * 0.5f;
		}
	}
}
