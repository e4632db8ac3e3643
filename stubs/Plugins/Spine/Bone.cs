// Stands in for the Spine runtime's Bone: a bone's current local pose.
namespace Spine
{
	public class Bone
	{
		public Bone(BoneData data, Skeleton skeleton)
		{
			Data = data;
			Skeleton = skeleton;
			SetToSetupPose();
		}

		public BoneData Data { get; private set; }
		public Skeleton Skeleton { get; private set; }
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
		public float ScaleX { get; set; }
		public float ScaleY { get; set; }

		public void SetToSetupPose()
		{
			X = Data.X;
			Y = Data.Y;
			Rotation = Data.Rotation;
			ScaleX = Data.ScaleX;
			ScaleY = Data.ScaleY;
		}
	}
}
