using System;

namespace peldador.NewToyWars.Attributes
{
    /// <summary>How many sprite collections a view may draw from (each one costs a draw call).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RestrictNumberOfUsedCollectionsAttribute : Attribute
    {
        public RestrictNumberOfUsedCollectionsAttribute(int numberOfCollections = 1)
        {
            NumberOfCollections = numberOfCollections;
        }

        public int NumberOfCollections { get; private set; }
    }
}
