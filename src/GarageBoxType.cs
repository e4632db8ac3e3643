/*
 * Serializable garage box kinds; None is 0, then Basic through FourHours.
 */
using System;

[Serializable]
public enum GarageBoxType
{
	None = 0,
	Basic = 1,
	Silver = 2,
	Gold = 3,
	MVP = 4,
	FourHours= 5
}
