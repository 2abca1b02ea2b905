/*
 * Shows a loading overlay whose text runs a colour animation while the object is enabled. Show
 * stops LayerManager input and raises the camera above the highest layer depth, and Close turns
 * input back on and destroys the view.
 */
using UnityEngine;

using peldador.Utils;
using peldador.Utils.LayerSystem;

using peldador.tk2d;
using peldador.tk2d.Animations;

using peldador.NewToyWars;
using peldador.NewToyWars.Destroyer;
using peldador.NewToyWars.Loading;
using peldador.NewToyWars.Attributes;

namespace peldador.MedievalToyWars.Views
{
    [PoolElementDescriptor("Prefabs/Views/LoadingView")]
    public class LoadingView : MonoBehaviour, ILoadingView
    {
        #region Serializable Fields
        [SerializeField]
        private tk2dTextMesh _loadingTextMesh;
        #endregion

        #region Private Fields
        private Tk2dTextColorAnimation mTextColorAnimation;

        private BaseObjectDestroyMethod mDestroyMethod;
        #endregion

        #region Implementation of ILoadingView
        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }
        #endregion

        #region Logic
        #region Unity Callbacks
        private void Awake()
        {
            // Built once and reused; OnEnable starts it on the text mesh and OnDisable stops and
            // removes it.
            mTextColorAnimation = new Tk2dTextColorAnimation(
                GameConstants.LOADING_TEXT_ANIMATION_COLORS.GetTimes(),
                GameConstants.LOADING_TEXT_ANIMATION_COLORS.GetValues(),
                GameConstants.LOADING_TEXT_ANIMATION_COLORS.GetFirstValue(),
                true);

            mDestroyMethod = GetComponent<BaseObjectDestroyMethod>();
        }

        private void OnEnable()
        {
            CodeAnimationManager.Instance.ActivateAnimation(mTextColorAnimation, new[] { _loadingTextMesh });
        }

        private void OnDisable()
        {
            CodeAnimationManager.Instance.StopAndRemoveAnimation(mTextColorAnimation);
        }
        #endregion

        #region ILoadingView Implementation
        public void Show()
        {
            LayerManager.Instance.ListenInputs = false;

            // Drawing one unit above the current highest depth, e.g. 6 when the maximum is 5, puts
            // the overlay over every layer.
            camera.depth = LayerManager.Instance.GetCurrentMaxDepth() + 1f;
        }

        public void Close()
        {
            // Restores the input that Show turned off, so Close must follow Show.
            LayerManager.Instance.ListenInputs = true;
            
            mDestroyMethod.Destroy();
        }
        #endregion
        #endregion
    }
}
