// Stands in for the studio's tk2dBaseMesh: the common base of tk2d sprites and text meshes.
using UnityEngine;

public abstract class tk2dBaseMesh : MonoBehaviour
{
	public static bool globalDisableRoundShift;

	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;
	[SerializeField] protected int renderLayer;

	private Transform cachedTransform;
	private Renderer cachedRenderer;

	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	public Renderer CachedRenderer
	{
		get
		{
			if (cachedRenderer == null)
			{
				cachedRenderer = GetComponent<Renderer>();
				if (cachedRenderer == null)
				{
					cachedRenderer = gameObject.AddComponent<MeshRenderer>();
				}
			}
			return cachedRenderer;
		}
	}

	public virtual Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public virtual Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int SortingOrder
	{
		get { return CachedRenderer.sortingOrder; }
		set { CachedRenderer.sortingOrder = value; }
	}
}
