namespace peldador.MedievalToyWars.Views
{
    using UnityEngine;

    public class PopupButton : MonoBehaviour
    {
        #region Fields

        private tk2dTextMesh mTextMesh;
        private tk2dSlicedSprite mBackground;

        #endregion Fields

        #region Properties

        /// <summary>
        /// When this button has an OK text, this will return the text mesh used to show it
        /// </summary>
        public tk2dTextMesh TextMesh
        {
            get
            {
                return this.mTextMesh;
            }
        }

        public tk2dSlicedSprite Background
        {
            get
            {
                return this.mBackground;
            }
        }

        #endregion Properties
        #region MonoBehaviour methods

        /// <summary>
        /// Both parts are looked up once from the children; the first text mesh and first sliced
        /// sprite found are used.
        /// </summary>
        private void Awake()
        {
            this.mTextMesh = this.GetComponentInChildren<tk2dTextMesh>();
            this.mBackground = this.GetComponentInChildren<tk2dSlicedSprite>();
        }
        #endregion
    }
}
