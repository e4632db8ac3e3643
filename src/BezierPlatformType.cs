/// <summary>
/// Bezier platform kinds, numbered 0 to 10; Grass is the zero default.
/// </summary>
public enum BezierPlatformType
{
	Grass = 0,
	SmallExplodeCrater = 1,
	MediumExplodeCrater = 2,
	LargeExplodeCrater = 3,
	FrozenMediumExplodeCrater = 4,
	AssaultDronesCrater = 5,
	NukeExplodeCrater = 6,
	Hyperblast = 7,
	PortGrass = 8,
	ChinaGrass = 9,
	Basic = 10
}
