/*
 * Serializable pairing of a garage box's state with its info.
 */
using System;

[Serializable]
public struct Box
{
	public GarageBoxState state;
	public GarageBoxInfo info;
}
