// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue != value)
				{
					enabledValue = value;
					if (this is MonoBehaviour)
					{
						PlayerLoop.EnabledChanged((MonoBehaviour)this);
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && (object)go != null && !destroyed && go.activeInHierarchy; }
		}
	}
}
