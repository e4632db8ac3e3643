// Stands in for 2D Toolkit's tk2dSpriteCollectionData: a named list of sprite definitions.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public string spriteCollectionName;
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	private Dictionary<string, int> idByName;

	public int Count
	{
		get { return spriteDefinitions.Length; }
	}

	public bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length;
	}

	public int GetSpriteIdByName(string name)
	{
		return GetSpriteIdByName(name, 0);
	}

	public int GetSpriteIdByName(string name, int defaultValue)
	{
		if (idByName == null || idByName.Count != spriteDefinitions.Length)
		{
			idByName = new Dictionary<string, int>();
			for (int i = 0; i < spriteDefinitions.Length; i++)
			{
				if (spriteDefinitions[i] != null && spriteDefinitions[i].name != null && !idByName.ContainsKey(spriteDefinitions[i].name))
				{
					idByName[spriteDefinitions[i].name] = i;
				}
			}
		}
		int id;
		return name != null && idByName.TryGetValue(name, out id) ? id : defaultValue;
	}

	// No sprite assets exist here: a name asked for that the collection lacks becomes a new unit-sized definition.
	public int AddSpriteDefinition(string name)
	{
		tk2dSpriteDefinition[] definitions = new tk2dSpriteDefinition[spriteDefinitions.Length + 1];
		spriteDefinitions.CopyTo(definitions, 0);
		definitions[spriteDefinitions.Length] = new tk2dSpriteDefinition { name = name };
		spriteDefinitions = definitions;
		idByName = null;
		return spriteDefinitions.Length - 1;
	}
}
