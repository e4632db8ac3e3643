public static class Triangulator
{
    // Terrain path layout: 0 = bottom under the first top point, 1..N = top surface left to right, N+1..2N-1 = bottom right to left.
    public static int[] TriangulateTerrain(int segmentsCount)
    {
        if (segmentsCount < 1)
        {
            return new int[0];
        }

        int topCount = segmentsCount + 1;
        int[] triangles = new int[segmentsCount * 6];

        for (int i = 0; i < segmentsCount; i++)
        {
            int topLeft = i + 1;
            int topRight = i + 2;
            int bottomLeft = BottomIndex(topLeft, topCount);
            int bottomRight = BottomIndex(topRight, topCount);
            int t = i * 6;

            triangles[t] = bottomLeft;
            triangles[t + 1] = topLeft;
            triangles[t + 2] = topRight;
            triangles[t + 3] = bottomLeft;
            triangles[t + 4] = topRight;
            triangles[t + 5] = bottomRight;
        }

        return triangles;
    }

    private static int BottomIndex(int topIndex, int topCount)
    {
        return topIndex == 1 ? 0 : 2 * topCount + 1 - topIndex;
    }
}
