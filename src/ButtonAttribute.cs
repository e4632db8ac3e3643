using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ButtonAttribute : PropertyAttribute
{
}
