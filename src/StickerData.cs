/*
 * Pairs a sticker's active and inactive sprites so Unity can serialize them together.
 */
using UnityEngine;
using System;
using Lanretor.Util;

[Serializable]
public class StickerData
{
    public Sprite activeSticker;
    public Sprite inactiveSticker;
}
