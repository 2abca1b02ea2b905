/*
 * Derives sizes for 2D Toolkit objects: a tile map's world extent is its tile count times the tile
 * size scaled per axis, and a sprite's bounds are divided by its current sprite's texel size to
 * give texels.
 */
using UnityEngine;

namespace peldador.tk2d
{
    public static class Tk2dExtensions
    {
        /// <summary>The map's world size.</summary>
        public static Vector3 GetSize(this tk2dTileMap tileMap)
        {
            Vector3 tile = tileMap.GetScaledTileSize();
            // For example, width 10 with a tile x of 0.32 and a scale x of 2 gives 10 × 0.64 =
            // 6.4; z is always 0.
            return new Vector3(tileMap.width * tile.x, tileMap.height * tile.y, 0);
        }

        /// <summary>The sprite's bounds measured in its sprite's texels.</summary>
        public static Bounds GetRealBounds(this tk2dBaseSprite sprite)
        {
            Bounds bounds = sprite.GetBounds();
            Vector2 texel = sprite.CurrentSprite.texelSize;
            return new Bounds(new Vector3(bounds.center.x / texel.x, bounds.center.y / texel.y, 0), new Vector3(bounds.size.x / texel.x, bounds.size.y / texel.y, 0));
        }

        public static Vector3 GetScaledTileSize(this tk2dTileMap tileMap)
        {
            return new Vector3(tileMap.tileSize.x * tileMap.scale.x, tileMap.tileSize.y * tileMap.scale.y, 0);
        }
    }
}
