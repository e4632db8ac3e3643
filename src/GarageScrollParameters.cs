/*
 * Scroll setup for garage tank slots: orientation, scroll view, parent cell, counter, spacing,
 * slot list.
 */
using System.Collections.Generic;


internal struct GarageScrollParameters
{
	public bool isLandscape;
	public tk2dUIScrollView scrollView;
	public GUILayoutCell parentSlotCell;
	public int initializeCounter;
	public float cellsInterval;
	public List<GarageTankSlot> garageSlots;
}
