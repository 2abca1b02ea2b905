using peldador.Utils;

namespace peldador.NewToyWars.Destroyer
{
    /// <summary>The destroy method of pooled views: the object goes back to its pool, inactive.</summary>
    public class PoolElementDestroyMethod : BaseObjectDestroyMethod
    {
        public override void Destroy()
        {
            PoolManager.Instance.Push(gameObject);
        }
    }
}
