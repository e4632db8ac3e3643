using UnityEngine;

public class LandExploder : WeaponGeneral
{
    [HeaderAttribute("Land Exploder")]
    [SerializeField]
    private LandExploderBorder exploderBorderPrefab;
    private LandExploderBorder leftExploderBorder;
    private LandExploderBorder rightExploderBorder;
    private int leftBorderIndex;
    private int rightBorderIndex;
    private int borderOffset;
    private float distanceBetweenExplosions;

    [SerializeField]
    private int borderOffsetFirstLevel = 30;
    [SerializeField]
    private int borderOffsetSecondLevel = 40;
    [SerializeField]
    private int borderOffsetThirdLevel = 50;
    [SerializeField]
    private int borderOffsetFourthLevel = 60;
    [SerializeField]
    private int borderOffsetFifthLevel = 70;
    [SerializeField]
    private int borderOffsetSixthLevel = 80;

    private bool isMoveToLeft;
    private float offsetX;
    private float offsetY;

    /// <summary>
    /// Zero means not cached yet, so the value is read again from the terrain for as long as it is
    /// 0.
    /// </summary>
    private float OffsetX {
        get {
            if (offsetX == 0)
            {
                offsetX = -SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.x;
            }
            return offsetX;
        }
    }
    protected float OffsetY {
        get {
            if (offsetY == 0)
            {
                offsetY = -SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.y;
            }
            return offsetY;
        }
    }

    protected Vector2[] TerrainPoints {
        get {
            return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints;
        }
    }

    public override void ChildEmitAction(WeaponGeneral child)
    {
        LandExploderEmpty emitedLandExploder = child.GetComponent<LandExploderEmpty>();

        // Even children are placed DivideNumber steps in from the right border and odd ones
        // DivideNumber + 1 steps in from the left border. Example: numbers 2 and 1 both sit two
        // steps in, so the blasts close in from both ends.
        if (child.DivideNumber % 2 == 0)
        {
            int newIndex = GetRoutIndex(rightExploderBorder.transform.position - Vector3.right * child.DivideNumber * distanceBetweenExplosions);
            // GetPositionForTerrainIndex reads index - 1, so this lands on TerrainPoints[newIndex
            // + 1].
            child.CachedTransform.position = GetPositionForTerrainIndex(newIndex + 2);
        }
        else
        {
            int newIndex = GetRoutIndex(leftExploderBorder.transform.position + Vector3.right * (child.DivideNumber + 1) * distanceBetweenExplosions);
            child.CachedTransform.position = GetPositionForTerrainIndex(newIndex + 2);
        }

        // Children stay where they are placed on the terrain and are not moved by physics.
        child.IsDisablePhysic = true;

        // Each child is registered on both borders. A border is destroyed by
        // LandExploderEmpty.OnDisable once its last child is gone.
        emitedLandExploder.ExploderBorders.Add(leftExploderBorder);
        emitedLandExploder.ExploderBorders.Add(rightExploderBorder);
        leftExploderBorder.ActiveWeapons.Add(child);
        rightExploderBorder.ActiveWeapons.Add(child);
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();
        WeaponLevelActivity();
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();

        // A level outside 1..6 keeps the previous borderOffset, which starts at 0.
        switch (WeaponLevel)
        {
            case 1:
                borderOffset = borderOffsetFirstLevel;
                break;
            case 2:
                borderOffset = borderOffsetSecondLevel;
                break;
            case 3:
                borderOffset = borderOffsetThirdLevel;
                break;
            case 4:
                borderOffset = borderOffsetFourthLevel;
                break;
            case 5:
                borderOffset = borderOffsetFifthLevel;
                break;
            case 6:
                borderOffset = borderOffsetSixthLevel;
                break;
        }
    }

    protected override void DivideExplosionActivity()
    {
        int routIndex = GetRoutIndex(CachedTransform.position);

        Vector3 parentPosition = ParentWeaponCachedPosition;
        parentPosition.x -= borderOffset;
        // The border is kept between index 5 and TerrainPoints.Length / 2 - 5. Example: routIndex
        // 10 with offset 30 clamps to 5.
        leftBorderIndex = Mathf.Clamp(routIndex - borderOffset, 5, TerrainPoints.Length / 2 - 5);
        leftExploderBorder = Object.Instantiate(exploderBorderPrefab, GetPositionForTerrainIndex(leftBorderIndex), Quaternion.identity, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform);

        parentPosition.x += borderOffset * 2;
        rightBorderIndex = Mathf.Clamp(routIndex + borderOffset, 5, TerrainPoints.Length / 2 - 5);
        rightExploderBorder = Object.Instantiate(exploderBorderPrefab, GetPositionForTerrainIndex(rightBorderIndex), Quaternion.identity, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform);

        // ChildEmitAction reads both borders and distanceBetweenExplosions, so they are set before
        // the base divide runs.
        CalculateDistance();

        base.DivideExplosionActivity();
    }

    protected Vector3 GetPositionForTerrainIndex(int index)
    {
        // The index is 1-based, so index 0 is out of range. Subtracting the offsets adds the
        // terrain's local position to the stored point.
        Vector3 result = new Vector3(TerrainPoints[index - 1].x - OffsetX, TerrainPoints[index - 1].y - OffsetY, CachedTransform.position.z);
        return result;
    }

    protected int GetRoutIndex(Vector3 position)
    {
        return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.GetRoutIndex(position);
    }

    private void CalculateDistance()
    {
        // Spacing is the border span / (emitted count + 1) / 2. Example: borders 600 apart with 5
        // emitted objects give 600 / 6 / 2 = 50.
        distanceBetweenExplosions = Mathf.Abs(leftExploderBorder.transform.position.x - rightExploderBorder.transform.position.x) / (Emission.EmittedObjects.Count + 1) / 2;
    }
}
