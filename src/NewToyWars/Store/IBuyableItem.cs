namespace peldador.NewToyWars.Store
{
    public interface IBuyableItem
    {
        /// <summary>The item's name in the app store, such as helm01.</summary>
        string StoreAlias { get; }
    }
}
