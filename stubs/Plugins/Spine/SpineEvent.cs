// Stands in for spine-unity's SpineEvent attribute: marks a string field as an event name of a SkeletonDataAsset.
namespace Spine.Unity
{
	public class SpineEvent : SpineAttributeBase
	{
		public SpineEvent(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
		{
			this.startsWith = startsWith;
			this.dataField = dataField;
			this.includeNone = includeNone;
			this.fallbackToTextField = fallbackToTextField;
		}
	}
}
