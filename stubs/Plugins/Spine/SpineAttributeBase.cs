// Stands in for spine-unity's SpineAttributeBase: inspector attributes naming the field that holds the SkeletonDataAsset.
using System;

namespace Spine.Unity
{
	[AttributeUsage(AttributeTargets.Field)]
	public abstract class SpineAttributeBase : Attribute
	{
		public string dataField = "";
		public string startsWith = "";
		public bool includeNone = true;
		public bool fallbackToTextField;
	}
}
