/*
 * Read-only carriers for a mine's id and for what the mine-unlock view is given: the mine, its
 * diamond reward, its refill time in minutes and a callback for when the view closes.
 */
using System;

namespace peldador.MedievalToyWars.Views
{
    /// <summary>
    /// Wraps only an int id and does not override equality, so two instances with the same id are
    /// different objects.
    /// </summary>
    public class MineIdentification
    {
        public MineIdentification(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }

    /// <summary>An opened mine: the diamonds it gives each time it fills, and how often.</summary>
    public class MineUnlockDatapack
    {
        public MineUnlockDatapack(MineIdentification mineIdentification, int quantityToReward, int minutesToUnlock, Action onCloseAction)
        {
            MineIdentification = mineIdentification;
            QuantityToReward = quantityToReward;
            MinutesToUnlock = minutesToUnlock;
            OnCloseAction = onCloseAction;
        }

        public MineIdentification MineIdentification { get; private set; }

        public int QuantityToReward { get; private set; }

        public int MinutesToUnlock { get; private set; }

        public Action OnCloseAction { get; private set; }
    }
}
