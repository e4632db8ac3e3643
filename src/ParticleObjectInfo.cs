/*
 * Serializable wrapper holding only a particle object's name.
 */
using UnityEngine;
using System;

[Serializable]
public struct ParticleObjectInfo
{
    public string objectName;
}
