using UnityEngine;

namespace peldador.NewToyWars.Finance.Currencies
{
    /// <summary>A currency the player holds, saved; a new player starts with INITIAL_VALUE.</summary>
    public class MonetaryCurrencyType
    {
        public const int INITIAL_VALUE = 20;

        private readonly string mKey;

        public MonetaryCurrencyType(string name)
        {
            mKey = "Currency." + name;
        }

        public int GetValue()
        {
            return PlayerPrefs.GetInt(mKey, INITIAL_VALUE);
        }

        public void AddValue(int value)
        {
            PlayerPrefs.SetInt(mKey, GetValue() + value);
        }
    }
}
