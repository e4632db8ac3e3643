/*
 * Scroll view that stacks WeaponCell instances vertically under contentContainer. Cell i sits at y
 * = horizontalHalfCount * cellsInterval - i * cellsInterval, so the first cell is
 * horizontalHalfCount intervals above the origin. contentLength is the number of cells beyond the
 * 2 * horizontalHalfCount + 1 that fit, times the interval, and it is never below 0 after
 * recalculation. Add, Pop and Clear keep the cell list, positions, content length and ListIndex
 * values in step. On retina, Awake doubles the interval and the offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponScroll : tk2dUIScrollView
{
    [SerializeField]
    protected float swipeThresholdDistance;    //distance

    [SerializeField]
    private float cellsOffset;
    [SerializeField]
    private float cellsInterval;
    [SerializeField]
    private int horizontalHalfCount;

    private List<WeaponGeneral> weapons;

    private List<WeaponCell> weaponCells = new List<WeaponCell>();
    public List<WeaponCell> WeaponCells
    {
        get { return weaponCells; }
    }

    public GUILayoutCell ParentCell { get; set; }

	/// <summary>
	/// Doubled once per instance on retina, so cell spacing keeps pace with the doubled sprite
	/// sizes.
	/// </summary>
	private void Awake()
	{
		if (tk2dSystem.IsRetina)
		{
			cellsInterval *= 2;
			cellsOffset *= 2;
		}
	}

    public void InitializeWeapons(Action<WeaponCell> ClickCallback, WeaponCell weaponCellPrefab, List<WeaponGeneral> inputWeapons)
    {
        weapons = new List<WeaponGeneral>(inputWeapons);

        for (int i = 0; i < weapons.Count; i++)
        {
            WeaponCell weaponCell = Instantiate(weaponCellPrefab);

            weaponCell.Init(weapons[i]);

            weaponCell.transform.parent = contentContainer;
            // With halfCount 2 and interval 100, cells land at y = 200, 100, 0, -100 and so on,
            // all at z = -10.
            weaponCell.transform.localPosition = new Vector3(0, (horizontalHalfCount * cellsInterval) - cellsInterval * i, -10);

            weaponCell.ClickCallback = ClickCallback;
            weaponCell.ListIndex = i;

            WeaponCells.Add(weaponCell);
        }

        // For example, 8 weapons with halfCount 2 give (8 - 5) * interval = 3 intervals. Fewer
        // than 5 would give a negative length, which RecalculateContentLength replaces with 0.
        contentLength = (weapons.Count - (horizontalHalfCount * 2 + 1)) * cellsInterval;

        RecalculateContentLength();
        ResituateContent();
        ResetContentPosition();
    }

    public void Add(Action<WeaponCell> ClickCallback, WeaponCell weaponCellPrefab, WeaponGeneral weapon)
    {
        WeaponCell weaponCell = Instantiate(weaponCellPrefab);

        weaponCell.Init(weapon);

        weaponCell.transform.parent = contentContainer;
        // Uses the count before adding, so the new cell lands one interval below the current last
        // cell.
        weaponCell.transform.localPosition = new Vector3(0, (horizontalHalfCount * cellsInterval) - cellsInterval * WeaponCells.Count, -10);

        weaponCell.ClickCallback = ClickCallback;
        // This temporary value is overwritten by UpdateIndexes below, which sets each index to its
        // list position.
        weaponCell.ListIndex = WeaponCells.Count + 1;

        WeaponCells.Add(weaponCell);

        RecalculateContentLength();
        UpdateIndexes();
    }

    /// <summary>
    /// Destroys every cell that still exists, empties the list and resets the scroll position. The
    /// content length then becomes 0.
    /// </summary>
    public void Clear()
    {
        foreach (var weaponCell in WeaponCells)
        {
            if (weaponCell != null)
            {
                Destroy(weaponCell.gameObject);
            }
        }
        WeaponCells.Clear();

        ResetContentPosition();

        RecalculateContentLength();
        ResituateContent();
    }

    public void Pop(WeaponCell removedCell)
    {
        // Walks backwards so that RemoveAt does not shift entries still to be visited. Every entry
        // equal to the given cell is removed.
        for (int  i = WeaponCells.Count - 1;  i >= 0;  i--)
        {
            if (WeaponCells[i] != null && WeaponCells[i] == removedCell)
            {
                Destroy(WeaponCells[i].gameObject);
                WeaponCells.RemoveAt(i);
            }
        }

        RecalculateContentLength();
        ResituateContent();
        ResetContentPosition();

        // Renumbers the cells so each ListIndex matches its new position after the removal.
        UpdateIndexes();
    }

    private void RecalculateContentLength()
    {
        // Fewer cells than the 2 * halfCount + 1 that fit means there is nothing to scroll.
        if (WeaponCells.Count < horizontalHalfCount * 2 + 1)
        {
            contentLength = 0 * cellsInterval;
        }
        else
        {
            contentLength = (WeaponCells.Count - (horizontalHalfCount * 2 + 1)) * cellsInterval;
        }
    }

    private void ResituateContent()
    {
        for (int i = 0; i < WeaponCells.Count; i++)
        {
            WeaponCells[i].transform.localPosition = new Vector3(0, (horizontalHalfCount * cellsInterval) - cellsInterval * i, -10);
        }
    }

    private void UpdateIndexes()
    {
        for (int i = 0; i < WeaponCells.Count; i++)
        {
            WeaponCells[i].ListIndex = i;
        }
    }

    /// <summary>
    /// The threshold comes from the serialized swipeThresholdDistance.
    /// </summary>
    protected override float SwipeThreshold() { return swipeThresholdDistance; }
}
