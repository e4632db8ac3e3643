/*
 * Holds an inspector-set ObjectOnTerrainType, exposed read-only through Type.
 */
using UnityEngine;

public class ObjectOnTerrain : MonoBehaviour 
{
	[SerializeField]
	private ObjectOnTerrainType type;

	public ObjectOnTerrainType Type {
		get {
			return type;
		}
	}
}
