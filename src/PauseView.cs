/*
 * Shows the in-level pause menu. Physics is paused when the view wakes and resumed only when it is
 * destroyed. Its buttons close the menu, toggle mute, load the map scene or reload the current
 * scene. The datapack is the level controller, used to show the level's 1-based position within
 * its chapter. Showing and removing play a slide sound and take or release a lower-volume lock.
 * Escape closes the menu.
 */
namespace peldador.MedievalToyWars.Views
{
    using System.Globalization;
    using peldador.MedievalToyWars.InterfaceElements;
    using peldador.NewToyWars.Attributes;
    using peldador.NewToyWars.Databases;
    using peldador.NewToyWars.Levels;
    using peldador.NewToyWars.Levels.Identification;
    using peldador.NewToyWars.Loading;
    using peldador.tk2d;
    using peldador.Utils;
    using peldador.Utils.LayerSystem;
    using peldador.Utils.Pause;
    using UnityEngine;

    [RestrictNumberOfUsedCollections]
    public class PauseView : IInputReceivable
    {
        #region Inspector

        [SerializeField]
        private GameObject _playButton;
        [SerializeField]
        private GameObject _soundButton;
        [SerializeField]
        private GameObject _mapButton;
        [SerializeField]
        private GameObject _retryButton;
        [SerializeField]
        private MuteButton _muteButton;
        [SerializeField]
        private tk2dTextMesh _levelIdentifier;

        #endregion Inspector 

        #region MonoBehaviour methods

        private void Awake()
        {
            // Pausing happens on Awake and resuming only in OnDestroy, so physics stays paused
            // until this object is destroyed, whether by closing or by a scene load.
            PhysicsPauseManager.Instance.Pause();

            this.RegisterButtonAction(this._playButton.name, (gameobject) =>
            {
            }, (gameobject) =>
            {
                this.Close();
            });

            // The mute button evaluates its own state on release; this view keeps no sound state.
            this.RegisterButtonAction(this._muteButton.name, (gameobject) =>
            {
            }, (gameobject) =>
            {
                this._muteButton.EvaluateMute();
            });

            this.RegisterButtonAction(this._mapButton.name, (gameobject) =>
            {
            }, (gameobject) =>
            {
                this.GoToMap();
            });

            this.RegisterButtonAction(this._retryButton.name, (gameobject) =>
            {
            }, (gameobject) =>
            {
                // Reloads the current scene by its name to retry the level.
                LoadingManager.LoadAnotherScene(Application.loadedLevelName, null);
            });
        }

        #endregion MonoBehaviour methods

        #region Overridden methods

        public override void OnStart()
        {
        }

        #endregion Overridden methods

        private void OnDestroy()
        {
            PhysicsPauseManager.Instance.Resume();
        }

        private void Close()
        {
            LayerManager.Instance.RemoveLayer(this.gameObject, false, true);
        }

        private void GoToMap()
        {
            LoadingManager.LoadAnotherScene(Scenes.Map.ToString(), null);
        }

        public override void OnDataPackReceived(object dataPack)
        {
            // The cast requires the layer to be added with a BaseLevelController as its datapack.
            BaseLevelController levelController = (BaseLevelController)dataPack;
            LevelIdentification levelIdentification = levelController.LevelIdentification;
            Chapter chapter = ChaptersDatabase.GetChapter(levelIdentification);
            // The index is 0-based within the chapter's level list. A level third in its chapter
            // has index 2 and is shown with the number 3.
            int levelIndex = chapter.GetAllLevels().IndexOf(levelIdentification);
            this._levelIdentifier.text = LocalizationManager.GetText("INTERFACE", "LEVEL_NAME_TEXT").ToUpperInvariant() + " " + (levelIndex + 1).ToString(CultureInfo.InvariantCulture);
        }

        #region IInputReceivable methods

        public override void OnLayerEffectStarted(bool removing)
        {
            // The slide sound is told whether the view is appearing, true when showing and false
            // when removing.
            SoundController.PlaySlideEffect(! removing);

            // The lower-volume lock is added on show and removed on removal, so every open is
            // balanced by its close.
            if (removing)
            {
                SoundController.RemoveLowerVolumeLock();
            }
            else
            {
                SoundController.AddLowerVolumeLock();
            }
        }

        #endregion IInputReceivable


        #region Keyboard

        public override bool OnEscapeKeyDown()
        {
            // Escape uses the same Close as the play button.
            this.Close();
            return true;
        }
        #endregion
    }
}
