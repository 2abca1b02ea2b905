using peldador.NewToyWars.Finance.Currencies;

namespace peldador.NewToyWars.Finance
{
    public enum TypeOfCurrencies
    {
        Diamonds
    }

    public class CurrencyManager
    {
        public static readonly CurrencyManager Instance = new CurrencyManager();

        public T GetCurrency<T>(string currencyName) where T : MonetaryCurrencyType
        {
            return (T)new MonetaryCurrencyType(currencyName);
        }
    }
}
