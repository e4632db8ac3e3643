using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class EnumAttribute : PropertyAttribute
{
	public readonly Type EnumType;

	public EnumAttribute(Type enumType)
	{
		EnumType = enumType;
	}
}
