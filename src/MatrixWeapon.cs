/*
 * Lays out one cell per menu weapon in a grid centred on a chosen column and row, marks the
 * weapons the player has opened, and drives group effects on the cells. Awake builds the cells
 * once from ContentManager's weapon list and ProgressManager's opened list. SetupWeapons refreshes
 * the opened state later without rebuilding. Show, hide and wave calls then act on every cell in
 * allWeapons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatrixWeapon : MonoBehaviour
{
    /// <summary>
    /// Number of cells the grid is meant to hold; it affects layout only through ShiftItemsInLine,
    /// when it is below itemsInLine times itemsInColumn.
    /// </summary>
    [SerializeField]
    private int itemsCount = 63;
    [SerializeField]
    private int itemsInLine = 9;
    [SerializeField]
    private int itemsInColumn = 7;
    /// <summary>
    /// Grid column and row placed at the local origin; cell positions are measured from them.
    /// </summary>
    [SerializeField]
    private int indexCentralX = 4;
    [SerializeField]
    private int indexCentralY = 3;

    [SerializeField]
    private GUILayoutCell weaponMatrixParentCell;
    [SerializeField]
    private MatrixWeaponCell weaponCellPrefab;

    [SerializeField]
    private TweenColor fadeTweenColor;

    /// <summary>
    /// Subset of allWeapons whose types are opened, kept in the same order.
    /// </summary>
    private List<MatrixWeaponCell> avalaibleWeapons = new List<MatrixWeaponCell>();
    private List<MatrixWeaponCell> allWeapons = new List<MatrixWeaponCell>();

    private MatrixWeaponCell centralWeapon;

    private float multiplier;

    private Transform cachedTransform;

    public int IndexCentralX
    {
        get
        {
            return indexCentralX;
        }
    }

    public int IndexCentralY
    {
        get
        {
            return indexCentralY;
        }
    }

    public List<MatrixWeaponCell> AvalaibleWeapons
    {
        get
        {
            return avalaibleWeapons;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = base.transform;
            }
            return cachedTransform;
        }
    }
    public TweenColor FadeTweenColor
    {
        get
        {
            return this.fadeTweenColor;
        }
    }
    public List<MatrixWeaponCell> AllWeapons
    {
        get
        {
            return allWeapons;
        }
    }

    private void Awake()
    {
        // Retina doubles the parent rect size used for cell spacing.
        multiplier = tk2dSystem.IsRetina ? 2 : 1;
        List<WeaponType> ow = SingletonMonoBehaviour<ProgressManager>.Instance.OpenedWeapons;
        float w = (weaponMatrixParentCell.ReceivedRect.width * multiplier);
        float h = (weaponMatrixParentCell.ReceivedRect.height * multiplier);
        var num = 0;

        var index = 0;
        var indexy = 0;

        // Example: a 900 by 700 rect with 9 columns and 7 rows gives 100 by 100 spacing, doubled
        // on retina.
        var weaponSize = new Vector2(w / itemsInLine, h / itemsInColumn);

        List<WeaponType> weaponOnlyInGame = SingletonMonoBehaviour<ContentManager>.Instance.WeaponOnlyInGame;
        for (int i = 0; i < SingletonMonoBehaviour<ContentManager>.Instance.AllWeapons.Length; i++)
        {
            GUIWeapon weapon = SingletonMonoBehaviour<ContentManager>.Instance.AllWeapons[i];
            // Skips empty slots and weapons marked as in-game only, so those take no grid
            // position.
            if (weapon && !weaponOnlyInGame.Contains(weapon.WeaponType))
            {
                var isWeaponUse = ow.Contains(weapon.WeaponType);
                MatrixWeaponCell cell = Instantiate<MatrixWeaponCell>(weaponCellPrefab, weaponMatrixParentCell.transform);
                allWeapons.Add(cell);
                if (isWeaponUse)
                {
                    avalaibleWeapons.Add(cell);
                }

                // Example with the defaults: column 0 of row 0 lands at (4, 3) cell sizes from the
                // origin and column 8 of row 6 at (-4, -3), so columns run from positive to
                // negative x and rows run downward.
                int shiftedItemsIndex = ShiftItemsInLine(index, indexy);
                int itemIndexY = indexCentralY - indexy;
                cell.Initialize(weapon.WeaponIconName, isWeaponUse, weapon.WeaponType, index, indexy, indexCentralX, indexCentralY, weapon.WeaponName);
                cell.CachedTransform.localPosition = new Vector3(
                     weaponSize.x * shiftedItemsIndex,
                    weaponSize.y * itemIndexY
                );
                num++;
                index++;
                // Fills a row, wraps to the next one, and stops once itemsInColumn rows are full;
                // any further weapons get no cell.
                if (index >= itemsInLine)
                {
                    index = 0;
                    indexy++;
                    if (indexy >= itemsInColumn)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the opened list from the current progress and reinitialises each cell with its
    /// stored sprite, type and grid index, without moving or recreating any cell; destroyed cells
    /// are skipped.
    /// </summary>
    public void SetupWeapons()
    {
        List<WeaponType> ow = SingletonMonoBehaviour<ProgressManager>.Instance.OpenedWeapons;
        avalaibleWeapons.Clear();
        for (int i = 0; i < allWeapons.Count; i++)
        {
            MatrixWeaponCell cell = allWeapons[i];
            if (cell)
            {
                var isWeaponUse = ow.Contains(cell.CurrentWeaponType);
                if (isWeaponUse)
                {
                    avalaibleWeapons.Add(cell);
                }
                cell.Initialize(cell.CurrentSpriteName, isWeaponUse, cell.CurrentWeaponType, cell.CurrentIndexX, cell.CurrentIndexY, indexCentralX, indexCentralY);
            }
        }
    }

    public void ShowWeapons()
    {

        for (int i = 0; i < allWeapons.Count; i++)
        {
            allWeapons[i].Show();
        }
    }

    /// <summary>
    /// With a null list every cell hides; otherwise the cells in exceptCells are left as they are.
    /// </summary>
    public void HideWeapons(List<MatrixWeaponCell> exceptCells = null)
    {
        for (int i = 0; i < allWeapons.Count; i++)
        {
            if (exceptCells == null)
            {
                allWeapons[i].Hide();
            }
            else if (!exceptCells.Contains(allWeapons[i]))
            {
                allWeapons[i].Hide();
            }
        }
    }

    public void HideImmediatelyWeapons()
    {

        for (int i = 0; i < allWeapons.Count; i++)
        {
            allWeapons[i].HideImmediately();
        }
    }

    /// <summary>
    /// Returns the first cell with that type, or null when none matches.
    /// </summary>
    public MatrixWeaponCell GetWeapon(WeaponType test = WeaponType.Fireworks)
    {
        var weapon = allWeapons.Find((MatrixWeaponCell obj) =>
        {
            return obj.CurrentWeaponType == test;
        });
        return weapon;
    }

    /// <summary>
    /// Starts a wave from the given cell: each cell receives its column and row distance from it,
    /// so a source at (4, 3) and a cell at (2, 3) give (2, 0). The source itself waves 0.3 s later
    /// than the others. A null or destroyed weapon does nothing.
    /// </summary>
    public void OpenWeapon(MatrixWeaponCell weapon)
    {
        if (weapon)
        {
            int index = weapon.CurrentIndexX;
            int indexy = weapon.CurrentIndexY;
            for (int i = 0; i < allWeapons.Count; i++)
            {
                MatrixWeaponCell cell = allWeapons[i];
                int itemIndex = index - cell.CurrentIndexX;
                int itemIndexY = indexy - cell.CurrentIndexY;
                if (weapon == cell)
                {
                    // cell and the offsets are declared in the loop body, so the delayed lambda
                    // uses this iteration's values.
                    SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this,
                        () =>
                    {
                        cell.Wave(weapon, itemIndex, itemIndexY);
                    }, 0.3f);
                }
                else
                {
                    cell.Wave(weapon, itemIndex, itemIndexY);
                }
            }
        }
    }

    public void ShowWeaponCells()
    {
        for (int i = 0, count = allWeapons.Count; i < count; i++)
        {
            allWeapons[i].ShowCell();
        }
    }

    /// <summary>
    /// Returns the x position in cell widths relative to the centre column. When the grid has spare
    /// slots, only the last row moves, by half of them rounded down. With itemsCount 60, diff is 3,
    /// so column 0 of row 6 goes from 4 to 3.
    /// </summary>
    private int ShiftItemsInLine(int indexX, int indexY)
    {
        int diff = itemsInLine * itemsInColumn - itemsCount;
        if (diff > 0 && indexY == itemsInColumn - 1)
        {
            return IndexCentralX - indexX - (diff / 2);
        }
        else
        {
            return IndexCentralX - indexX;
        }

    }
}
