// Stands in for the Spine runtime's BoneData: a bone's name and setup pose.
namespace Spine
{
	public class BoneData
	{
		public BoneData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
	}
}
