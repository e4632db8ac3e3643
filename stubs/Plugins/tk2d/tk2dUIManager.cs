// Stands in for 2D Toolkit's tk2dUIManager: the UI input switch and the per-frame input update.
using System;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	private static tk2dUIManager instance;

	[SerializeField] private Camera uiCamera;
	[SerializeField] private bool inputEnabled = true;

	public event Action OnInputUpdate;

	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<tk2dUIManager>();
				if (instance == null)
				{
					instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
				}
			}
			return instance;
		}
	}

	public bool InputEnabled
	{
		get { return inputEnabled; }
		set { inputEnabled = value; }
	}

	public Camera UICamera
	{
		get { return uiCamera != null ? uiCamera : Camera.main; }
		set { uiCamera = value; }
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		if (OnInputUpdate != null)
		{
			OnInputUpdate();
		}
	}
}
