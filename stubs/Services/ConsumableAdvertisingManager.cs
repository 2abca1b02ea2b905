// Stand-in for the ad network's consumable-ads logic: no ad network answers here, so starting it does nothing.
namespace peldador.MedievalToyWars
{
    public static class ConsumableAdvertisingManager
    {
        public static void InitiateAdvertisingLogic()
        {
        }
    }
}
