/// <summary>
/// Implemented by objects that reposition themselves from a LayoutCellInfo.
/// </summary>
public interface ILayoutCellHandler
{
    void RepositionForCell(LayoutCellInfo info);
}
