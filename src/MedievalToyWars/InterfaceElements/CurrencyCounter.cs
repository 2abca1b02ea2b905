using peldador.NewToyWars.Finance;
using peldador.NewToyWars.Finance.Currencies;
using UnityEngine;

namespace peldador.MedievalToyWars.InterfaceElements
{
    /// <summary>Shows its currency's value in its text, following changes.</summary>
    public class CurrencyCounter : MonoBehaviour
    {
        [SerializeField]
        private TypeOfCurrencies _currency;

        private void Update()
        {
            GetComponent<tk2dTextMesh>().text = CurrencyManager.Instance.GetCurrency<MonetaryCurrencyType>(_currency.ToString()).GetValue().ToString();
        }
    }

    /// <summary>The badge that draws the eye to a button.</summary>
    public class NotificationIcon : MonoBehaviour
    {
    }
}
