using UnityEngine;
using Xunit;

public class BezierSplineTests
{
	[Fact]
	public void PlatformCurvePassesThroughItsEndsAndSplitsAtItsJoints()
	{
		BezierSpline spline = new GameObject("platform").AddComponent<BezierSpline>();
		BezierSpline.SetPoints(spline,
			new[] { new Vector2(0f, 0f), new Vector2(1f, 2f), new Vector2(2f, 2f), new Vector2(3f, 0f), new Vector2(4f, -2f), new Vector2(5f, -2f), new Vector2(6f, 0f) },
			new[] { BezierControlPointMode.Free, BezierControlPointMode.Free, BezierControlPointMode.Free });

		Assert.Equal(2, spline.CurveCount);
		Assert.Equal(new Vector3(0f, 0f), spline.GetPoint(0f));
		Assert.Equal(new Vector3(3f, 0f), spline.GetPoint(0.5f));
		Assert.Equal(new Vector3(6f, 0f), spline.GetPoint(1f));
		Assert.Equal(1.5f, spline.GetPoint(0.25f).y, 3);
		Assert.True(spline.GetLength(0.01f) > 6f);
		Assert.Equal(0.447f, spline.GetDirection(1f).x, 3);
		Assert.Equal(0.894f, spline.GetDirection(1f).y, 3);
	}
}
