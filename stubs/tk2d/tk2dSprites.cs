// Stand-in for the 2D Toolkit plug-in's sprites and their collections; no art: unknown sprites are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every definition has a fixed texel size of 0.01 here, unlike the plug-in, where each sprite's
/// texel size comes from its collection's settings.
/// </summary>
public class tk2dSpriteDefinition { public string name; public Vector2 texelSize = new Vector2(0.01f, 0.01f); }

public class tk2dSpriteCollectionData
{
    private static readonly Dictionary<string, tk2dSpriteCollectionData> sByName = new Dictionary<string, tk2dSpriteCollectionData>();

    public string name;
    public readonly List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    // A blank one the first time it is asked for.
    public static tk2dSpriteCollectionData Named(string name) =>
        sByName.TryGetValue(name, out tk2dSpriteCollectionData found) ? found : sByName[name] = new tk2dSpriteCollectionData { name = name };

    public int GetSpriteIdByName(string spriteName)
    {
        if (!spriteDefinitions.Exists(d => d.name == spriteName)) spriteDefinitions.Add(new tk2dSpriteDefinition { name = spriteName });
        return spriteDefinitions.FindIndex(d => d.name == spriteName);
    }

    public tk2dSpriteDefinition GetDefinition(int id)
    {
        while (spriteDefinitions.Count <= id) spriteDefinitions.Add(new tk2dSpriteDefinition { name = "sprite" + spriteDefinitions.Count });
        return spriteDefinitions[id];
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private string collection = "GUI", sprite = "blank";
    // The placeholder's size in world units at scale 1.
    [SerializeField] private Vector2 size = Vector2.one;
    private tk2dSpriteCollectionData mCollection;
    private int mSpriteId = -1;

    public Vector3 scale = Vector3.one;
    public Color color = Color.white;

    public tk2dSpriteCollectionData Collection => mCollection ?? (mCollection = tk2dSpriteCollectionData.Named(collection));
    public int spriteId => mSpriteId >= 0 ? mSpriteId : (mSpriteId = Collection.GetSpriteIdByName(sprite));
    public tk2dSpriteDefinition CurrentSprite => Collection.GetDefinition(spriteId);

    public tk2dSpriteDefinition GetCurrentSpriteDef() => CurrentSprite;
    public bool SetSprite(int newSpriteId) => (mSpriteId = newSpriteId) >= 0;
    public bool SetSprite(string spriteName) => SetSprite(Collection.GetSpriteIdByName(spriteName));

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { mCollection = newCollection; return SetSprite(spriteName); }

    // Local, centred on the sprite's position.
    public virtual Bounds GetBounds() => new Bounds(Vector3.zero, new Vector3(size.x * scale.x, size.y * scale.y, 0));
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(100, 100);

    public override Bounds GetBounds() =>
        new Bounds(Vector3.zero, new Vector3(dimensions.x * CurrentSprite.texelSize.x * scale.x, dimensions.y * CurrentSprite.texelSize.y * scale.y, 0));
}
