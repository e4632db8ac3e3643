// Stand-in for UnityEngine.TrailRenderer: keeps its settings; with nothing drawn it records no trail points.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private float m_WidthMultiplier = 1f;
        [SerializeField] private bool m_Emitting = true;
        [SerializeField] private bool m_Autodestruct;
        [SerializeField] private float m_MinVertexDistance = 0.1f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float widthMultiplier { get { return m_WidthMultiplier; } set { m_WidthMultiplier = value; } }
        public bool emitting { get { return m_Emitting; } set { m_Emitting = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public void Clear() { }
    }
}
