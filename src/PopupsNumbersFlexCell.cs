/*
 * Sizes a text cell in proportion to the character count of a text mesh. When an outer layouter
 * and cell are assigned, it also widens the outer cell to fit that text plus a picture cell, then
 * recalculates both layouts on enable or on request.
 */
using UnityEngine;

public class PopupsNumbersFlexCell : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh textMesh;

    [SerializeField]
    private GUILayoutCell cell;

    [SerializeField]
    private GUILayouter layouter;

    [SerializeField]
    private GUILayoutCell pictureCell;

    [SerializeField]
    private GUILayouter generalLayouter;

    [SerializeField]
    private GUILayoutCell generalCell;

    [SerializeField]
    private float charWidth = 21;

    private void OnEnable()
    {
        InitializeCellSize(layouter, generalLayouter, cell, pictureCell, generalCell, textMesh.text);
    }

    /// <summary>
    /// Call this after changing textMesh.text, since the size is otherwise only computed when the
    /// component is enabled.
    /// </summary>
    public void RefreshCellSize()
    {
        InitializeCellSize(layouter, generalLayouter, cell, pictureCell, generalCell, textMesh.text);
    }

    private void InitializeCellSize(GUILayouter layouter, GUILayouter generalLayouter, GUILayoutCell textCell, GUILayoutCell pictureCell, GUILayoutCell generalCell, string text)
    {
        int textLength = text.Length;
        float magicShift = Mathf.Clamp(((textLength % 3) - 1) * 5 * GameManager.RetinaMultiplier, 0, float.MaxValue);
        
        // Width grows linearly with character count: 5 characters at the default charWidth of 21
        // gives 105.
        textCell.SizeValue = textLength * charWidth;
        layouter.UpdateLayout();

        // The inner layout is updated first so pictureCell's rect is current before the outer
        // width adds it; the outer step is skipped when either outer reference is unassigned.
        if (generalLayouter != null && generalCell != null)
        {
            generalCell.SizeValue = textCell.SizeValue + pictureCell.ReceivedRect.width * GameManager.RetinaMultiplier;
            generalLayouter.UpdateLayout();
        }
    }
}
