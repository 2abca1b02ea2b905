// Stand-in for the 2D Toolkit plug-in's tile map: it holds its size in tiles and its tile size (no tiles).
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
    public int width;
    public int height;
    public Vector3 tileSize = Vector3.one;
    public Vector3 scale = Vector3.one;
}
