/*
 * A two-state toggle button: EvaluateMute flips the state, then redraws the sprite from the new
 * state, and Awake draws the first one. Subclasses override IsOn and Switch to toggle something
 * else with the same sprite logic.
 */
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

        protected virtual bool IsOn
        {
            // On means sound plays, so a muted game shows the off sprite.
            get { return !SoundController.IsMuted; }
        }

        public void EvaluateMute()
        {
            Switch();
            ShowState();
        }

        protected virtual void Switch()
        {
            SoundController.IsMuted = !SoundController.IsMuted;
        }

        private void Awake()
        {
            ShowState();
        }

        private void ShowState()
        {
            GetComponent<tk2dBaseSprite>().SetSprite(IsOn ? _onSprite : _offSprite);
        }
    }
}
