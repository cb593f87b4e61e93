/*
 * Serializable pair of a texture and a short index, editable in the Unity inspector.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorblindPattern {
    public Texture texture;
    public short index;
}
