/*
 * A tile that a poster layout may place: its sprite and name, its size in grid units (0 on one side
 * means derived from the sprite's aspect), a fixed grid position for special tiles (negative counts
 * from the far edge), and whether it may be rotated, flipped, recoloured or used more than once.
 */
using System;
using UnityEngine;

[Serializable]
public class PosterTile
{
    public bool enabled = true;
    public string name;
    public Sprite texture;
    public Vector2 tileSize;
    public Vector2 fixedPosition;
    public bool canRotate;
    public bool canFlip;
    public bool keepColor;
    public bool limitToOne;
}
