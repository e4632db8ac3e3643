/*
 * Links a terrain object to its prefab through a serialized type. The prefab is looked up from
 * ObjectsOnTerrainManager on first read, and assigning a prefab sets the type to match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectOnTerrainLink : MonoBehaviour {
	[SerializeField]
	private ObjectOnTerrainType type;

	private GameObject prefab;

	public GameObject Prefab {
		get {
			// Only a null cache triggers the lookup, so a type with no match is looked up again on
			// each read.
			if (prefab == null) {
				ObjectOnTerrain obj = SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance.GetObjectOnTerrainByType(Type);

				if (obj != null) {
					prefab = obj.gameObject;
				}
			}

			return prefab;
		}
		set {
			prefab = value;

			if (prefab != null) {
				type = prefab.GetComponent<ObjectOnTerrain>().Type;
			}
		}
	}

	public ObjectOnTerrainType Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}

	public List<SerializeField> overrideFields = new List<SerializeField>();

	public void OverrideFields(Component instance) {

	}

	public void Clear() {
		overrideFields.Clear();
		prefab = null;
	}
}
