// Stands in for the Spine runtime's EventData: a named event that animations key.
namespace Spine
{
	public class EventData
	{
		public EventData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }
	}
}
