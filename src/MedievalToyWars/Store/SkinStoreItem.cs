/*
 * Store skins. Each pairs a store alias with a display name. UseSkin saves the alias as the
 * equipped skin only when the shopping manager finds a durable good with that alias and it has
 * been bought. HatStoreItem adds the fixed list of hats.
 */
using peldador.NewToyWars.Finance.Shopping;
using peldador.NewToyWars.Store;
using UnityEngine;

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

        /// <summary>Equips the skin when the player owns it, saved; reports whether it did.</summary>
        public bool UseSkin()
        {
            DurableGood good = ShoppingManager.SearchBuyableGood<DurableGood>(StoreAlias);
            if (good == null || !ShoppingManager.IsDurableGoodBuyed(good))
            {
                return false;
            }

            // Only the alias is saved, under one key shared by all skins, so equipping a hat
            // replaces whatever skin was equipped before.
            PlayerPrefs.SetString("EquippedSkin", StoreAlias);
            return true;
        }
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
