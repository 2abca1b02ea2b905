/*
 * Map-side shared state. MapMessageCentral is one shared message central. MapIndicatorManager
 * holds the layer and map view given to Initialize, and both are null until it is called.
 * FlagAnimationSetter keeps pending flag animations as one player-prefs string of scene names,
 * each followed by a space. MapElementAnimationSetter never reports anything pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using peldador.NewToyWars.Levels.Identification;
using peldador.NewToyWars.Messaging;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Views;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.MedievalToyWars.Map
{
    public class MapMessageCentral : BaseMessageCentral
    {
        public static readonly MapMessageCentral Instance = new MapMessageCentral();
    }

    public static class MapIndicatorManager
    {
        public static DynamicInputReceivable Layer { get; private set; }

        public static BaseMapView Map { get; private set; }

        public static void Initialize(DynamicInputReceivable layer, BaseMapView map)
        {
            Layer = layer;
            Map = map;
        }
    }

    /// <summary>The flags whose appearing animation the map plays on its next start.</summary>
    public class FlagAnimationSetter
    {
        public static readonly FlagAnimationSetter Instance = new FlagAnimationSetter();

        private const string PENDING_KEY = "PendingFlagAnimations";

        public bool HasAnyAnimationPending()
        {
            return PlayerPrefs.GetString(PENDING_KEY).Length > 0;
        }

        public void QueueFlagAnimation(LevelIdentification level)
        {
            // Appending keeps the order of queueing and allows duplicates, so queueing a level
            // twice lists it twice.
            PlayerPrefs.SetString(PENDING_KEY, PlayerPrefs.GetString(PENDING_KEY) + LevelNameProcessor.GetSceneNameOfLevel(level) + " ");
        }

        public List<LevelIdentification> PendingAnimations
        {
            // Split drops empty pieces, so the trailing space adds no entry. A name that maps to
            // no level comes back as null.
            get { return PlayerPrefs.GetString(PENDING_KEY).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(LevelNameProcessor.GetLevelOfSceneName).ToList(); }
        }

        public void ClearPendingAnimations()
        {
            PlayerPrefs.SetString(PENDING_KEY, string.Empty);
        }
    }

    public class MapElementAnimationSetter
    {
        public static readonly MapElementAnimationSetter Instance = new MapElementAnimationSetter();

        public bool HasAnyAnimationPending()
        {
            return false;
        }
    }
}
