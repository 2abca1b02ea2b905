using UnityEngine;

namespace peldador.MedievalToyWars.InterfaceElements
{
    /// <summary>Turns the game's sound off and on, showing the state with its sprite.</summary>
    public class MuteButton : MonoBehaviour
    {
        [SerializeField]
        private string _onSprite;

        [SerializeField]
        private string _offSprite;

        public void EvaluateMute()
        {
            SoundController.IsMuted = !SoundController.IsMuted;
            ShowState();
        }

        private void Awake()
        {
            ShowState();
        }

        private void ShowState()
        {
            GetComponent<tk2dBaseSprite>().SetSprite(SoundController.IsMuted ? _offSprite : _onSprite);
        }
    }
}
