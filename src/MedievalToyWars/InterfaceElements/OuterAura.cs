using peldador.tk2d.Animations;
using peldador.Utils;
using UnityEngine;

namespace peldador.MedievalToyWars.InterfaceElements
{
    /// <summary>The aura behind the king: it grows from nothing when shown.</summary>
    public class OuterAura : MonoBehaviour
    {
        private const float SHOW_TIME = 0.3f;

        public void Show()
        {
            CodeAnimationManager.Instance.ActivateAnimation(new Tk2dSpriteScaleAnimation(new[] { SHOW_TIME }, new[] { Vector3.one }, Vector3.zero), GetComponent<tk2dBaseSprite>());
        }
    }
}
