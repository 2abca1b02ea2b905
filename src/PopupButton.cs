namespace peldador.MedievalToyWars.Views
{
    using UnityEngine;

    public class PopupButton : MonoBehaviour
    {
        #region Fields

        private tk2dTextMesh _mTextMesh;
        private tk2dSlicedSprite _mBackground;

        #endregion Fields

        #region Properties

        /// <summary>
        /// When this button has an OK text, this will return the text mesh used to show it
        /// </summary>
        public tk2dTextMesh TextMesh
        {
            get
            {
                return this._mTextMesh;
            }
        }

        public tk2dSlicedSprite Background
        {
            get
            {
                return this._mBackground;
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
            this._mTextMesh = this.GetComponentInChildren<tk2dTextMesh>();
            this._mBackground = this.GetComponentInChildren<tk2dSlicedSprite>();
        }
        #endregion
    }
}
