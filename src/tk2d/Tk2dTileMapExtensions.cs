using UnityEngine;

namespace peldador.tk2d
{
    public static class Tk2dTileMapExtensions
    {
        /// <summary>The map's world size.</summary>
        public static Vector3 GetSize(this tk2dTileMap tileMap)
        {
            Vector3 tile = tileMap.GetScaledTileSize();
            return new Vector3(tileMap.width * tile.x, tileMap.height * tile.y, 0);
        }

        public static Vector3 GetScaledTileSize(this tk2dTileMap tileMap)
        {
            return new Vector3(tileMap.tileSize.x * tileMap.scale.x, tileMap.tileSize.y * tileMap.scale.y, 0);
        }
    }
}
