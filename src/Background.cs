using System;
using UnityEngine;

public class Background : MonoBehaviour
{
    [Serializable]
    public struct BackgroundLayer
    {
        public Transform layer;
        public Vector2 parallax;
        public float scaleFactor;
    }

    [SerializeField]
    private BackgroundLayer[] layers = new BackgroundLayer[0];

    private Vector3[] startPositions;
    private Vector3[] startScales;

    public bool IsInitialized { get { return startPositions != null; } }

    public void InitBackground()
    {
        startPositions = new Vector3[layers.Length];
        startScales = new Vector3[layers.Length];

        for (int i = 0; i < layers.Length; i++)
        {
            if (layers[i].layer != null)
            {
                startPositions[i] = layers[i].layer.localPosition;
                startScales[i] = layers[i].layer.localScale;
            }
        }
    }

    public void UpdateBackground(Vector2 position, float scale)
    {
        if (!IsInitialized)
        {
            InitBackground();
        }

        Vector3 localCameraPosition = transform.parent != null ? transform.parent.InverseTransformPoint(position) : (Vector3)position;

        for (int i = 0; i < layers.Length; i++)
        {
            Transform layer = layers[i].layer;
            if (layer == null)
            {
                continue;
            }

            Vector3 offset = new Vector3(localCameraPosition.x * layers[i].parallax.x, localCameraPosition.y * layers[i].parallax.y, 0f);
            layer.localPosition = startPositions[i] + offset / Mathf.Max(transform.localScale.x, 0.0001f);
            layer.localScale = startScales[i] * (1f + (scale - 1f) * layers[i].scaleFactor);
        }
    }
}
