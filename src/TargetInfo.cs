/*
 * Shows the aiming angle and shot power as whole numbers and exposes placement offsets adjusted
 * for retina screens. Awake sets the retina multiplier and must run before the offset properties
 * are read, because multiplier is 0 until then and they would return 0.
 */
using UnityEngine;

public class TargetInfo: MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh angleLabel;
    [SerializeField]
    private tk2dTextMesh powerLabel;

    [SerializeField]
    private float offSetY;
    [SerializeField]
    private float offSetX;
    [SerializeField]
    private float slideX = 200f;
    [SerializeField]
    private GameObject[] scaleOnRetina;
    [SerializeField]
    private GameObject[] scalePositionOnRetina;

    [SerializeField]
    private float scaleLabels = 2f;

    private float multiplier;

    #region Unity Methods
    /// <summary>
    /// Positions of scalePositionOnRetina objects are multiplied by the retina factor. Both labels
    /// are scaled by scaleLabels regardless of retina. The scaleOnRetina array is not read here.
    /// </summary>
    void Awake()
    {
        multiplier = tk2dSystem.IsRetina ? 2f : 1f;
        foreach (GameObject go in scalePositionOnRetina)
        {
            go.transform.localPosition *= multiplier;
        }
        angleLabel.CachedTransform.localScale *= scaleLabels;
        powerLabel.CachedTransform.localScale *= scaleLabels;
    }
    #endregion

    #region Properties
    public float OffSetY
    {
        get
        {
            return offSetY * multiplier;
        }
    }
    public float OffSetX 
    {
        get
        {
            return offSetX * multiplier;
        }
    }
    public float SlideX
    {
        get
        {
            return slideX * multiplier;
        }
    }
    #endregion

    /// <summary>
    /// Both values are truncated toward zero: angle 45.7 shows "45", and power 0.756 becomes 75.6,
    /// which shows "75".
    /// </summary>
    public void SetTargetInfo(float angle, float power)
    {
        angleLabel.text = ((int)angle).ToString();
        powerLabel.text = ((int)(power * 100)).ToString();
    }
}
