// Stands in for the Spine runtime's Skeleton: the posed instance of a SkeletonData, with its tint.
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		public Skeleton(SkeletonData data)
		{
			Data = data;
			Bones = new List<Bone>();
			foreach (BoneData boneData in data.Bones)
			{
				Bones.Add(new Bone(boneData, this));
			}
		}

		public SkeletonData Data { get; private set; }
		public List<Bone> Bones { get; private set; }
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
		public float X { get; set; }
		public float Y { get; set; }
		public float Time { get; set; }

		public Bone RootBone
		{
			get { return Bones.Count > 0 ? Bones[0] : null; }
		}

		public Bone FindBone(string boneName)
		{
			return Bones.Find(b => b.Data.Name == boneName);
		}

		public void SetToSetupPose()
		{
			SetBonesToSetupPose();
		}

		public void SetBonesToSetupPose()
		{
			foreach (Bone bone in Bones)
			{
				bone.SetToSetupPose();
			}
		}

		public void Update(float delta)
		{
			Time += delta;
		}
	}
}
