public class TerrainPlatform
{
    private int length;
    private int endIndex;

    public TerrainPlatform(int length, int endIndex)
    {
        this.length = length;
        this.endIndex = endIndex;
    }

    public int Length { get { return length; } }
    public int EndIndex { get { return endIndex; } }
    public int StartIndex { get { return endIndex - length + 1; } }

    public bool Contains(int index)
    {
        return index >= StartIndex && index <= EndIndex;
    }
}
