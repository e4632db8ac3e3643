/*
 * Serializable key, value and description strings for one default entry.
 */
using System;

[Serializable]
public struct DefaultValueStruct
{
	public string key;
	public string value;
	public string description;
}
