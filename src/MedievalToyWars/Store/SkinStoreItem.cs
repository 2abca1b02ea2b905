using peldador.NewToyWars.Store;

namespace peldador.MedievalToyWars.Store
{
    /// <summary>A skin the store sells.</summary>
    public class SkinStoreItem : IBuyableItem
    {
        public SkinStoreItem(string storeAlias, string name)
        {
            StoreAlias = storeAlias;
            Name = name;
        }

        public string StoreAlias { get; private set; }

        public string Name { get; private set; }
    }

    public class HatStoreItem : SkinStoreItem
    {
        /// <summary>The hats the store sells.</summary>
        public static readonly HatStoreItem[] ALL =
        {
            new HatStoreItem("helm01", "Iron Helm"),
            new HatStoreItem("helm02", "Feathered Cap"),
            new HatStoreItem("helm03", "Golden Crown")
        };

        public HatStoreItem(string storeAlias, string name) : base(storeAlias, name)
        {
        }
    }
}
