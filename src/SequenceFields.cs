/*
 * Serializable gift sequence: the GiftInfo array plus its row and column counts.
 */
using System;
using UnityEngine;

[Serializable]
public struct SequenceFields
{
    public GiftInfo[] info;

    public rowsOrColumns3 rowsNum;
    public rowsOrColumns5 columnsNum;
}
