/// <summary>
/// Scaling choices split by retina or non-retina display and by up or down.
/// </summary>
public enum ObjectScaleType
{
    None,
    RetinaUpScale,
    RetinaDownScale,
    NonRetinaUpScale,
    NonRetinaDownScale
}
