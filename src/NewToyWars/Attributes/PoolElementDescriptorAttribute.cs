using System;

namespace peldador.NewToyWars.Attributes
{
    /// <summary>Names the prefab a pooled view is made from and how many are made when its pool starts.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PoolElementDescriptorAttribute : Attribute
    {
        public PoolElementDescriptorAttribute(string resourcePath, int initialPoolSize = 0)
        {
            ResourcePath = resourcePath;
            InitialPoolSize = initialPoolSize;
        }

        public string ResourcePath { get; private set; }

        public int InitialPoolSize { get; private set; }
    }
}
