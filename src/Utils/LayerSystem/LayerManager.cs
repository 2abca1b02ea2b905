/*
 * Keeps the stack of layer GameObjects, orders their cameras by depth, and runs a timed show and
 * hide effect for each layer. Adding calls the layer's hooks at once; removing marks the entry and
 * waits EffectDuration in Update before dropping it, calling its finish hook and destroying it.
 * Touches go from the top layer down through each OnTouch, and Escape reaches the top layer that
 * is not being removed. While ListenInputs is off or a blocking effect runs, no input goes
 * anywhere. Destroyed layers leave the list at the next Update.
 */
using System.Collections.Generic;
using System.Linq;
using peldador.NewToyWars.Destroyer;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    /// <summary>The stack of layers: a touch falls from the top layer down while not consumed, but not past a fade.</summary>
    public class LayerManager : MonoSingleton<LayerManager>
    {
        /// <summary>
        /// Length in seconds of each show and hide effect, counted down by Update.
        /// </summary>
        public const float EffectDuration = 0.25f;

        private readonly List<Layer> mLayers = new List<Layer>();

        public bool ListenInputs { get; set; } = true;

        /// <summary>Bottom to top.</summary>
        public IEnumerable<GameObject> Layers
        {
            // Skips entries whose object was destroyed but not yet cleared by Update.
            get { return mLayers.Select(layer => layer.Object).Where(layer => layer != null); }
        }

        public bool IsSettled
        {
            // True when input is on and no show or hide effect is still running, whether or not it
            // blocks input.
            get { return ListenInputs && !mLayers.Any(layer => layer.EffectLeft > 0); }
        }

        private bool InputAllowed
        {
            // Only effects on layers added with the block flag stop input; RemoveLayer keeps the
            // flag given when the layer was added.
            get { return ListenInputs && !mLayers.Any(layer => layer.EffectLeft > 0 && layer.BlocksInputDuringEffect); }
        }

        private void Awake()
        {
            // The input reader lives on the manager's own object, so reading begins the first time
            // Instance is used.
            gameObject.AddComponent<InputManager>();
        }

        public bool ShowsFade(GameObject layer)
        {
            return mLayers.Any(l => l.Object == layer && l.ShowFade);
        }

        public float GetCurrentMaxDepth()
        {
            // Layers without a camera are ignored, and the result is 0 when there are none.
            return mLayers.Select(layer => layer.Object.GetComponent<Camera>()).Where(c => c != null).Select(c => c.depth).DefaultIfEmpty(0f).Max();
        }

        /// <summary>
        /// Calls OnDataPackReceived, OnStart, OnLayerEffectStarted(false), then OnLayerEffectFinished(false) after the
        /// show effect (at once without one). A fade dims the layers below and keeps touches from them.
        /// </summary>
        public void AddLayerOnTop(GameObject layer, bool showFade = true, object dataPack = null, bool withEffect = true, bool blocksInputDuringEffect = true)
        {
            Camera layerCamera = layer.GetComponent<Camera>();
            if (layerCamera != null)
            {
                // Example: with cameras at depths 1 and 3, the new layer's camera gets 4 and draws
                // above them.
                layerCamera.depth = GetCurrentMaxDepth() + 1f;
            }

            // The object must carry an IInputReceivable; without one, Receivable is null and the
            // hook calls below fail.
            Layer entry = new Layer { Object = layer, Receivable = layer.GetComponent<IInputReceivable>(), ShowFade = showFade, BlocksInputDuringEffect = blocksInputDuringEffect };
            mLayers.Add(entry);
            // The data pack arrives before OnStart, so OnStart can use it.
            entry.Receivable.OnDataPackReceived(dataPack);
            entry.Receivable.OnStart();
            entry.Receivable.OnLayerEffectStarted(false);
            if (withEffect)
            {
                entry.EffectLeft = EffectDuration;
            }
            else
            {
                entry.Receivable.OnLayerEffectFinished(false);
            }
        }

        /// <summary>
        /// Calls OnLayerEffectStarted(true), then after the removal effect OnLayerEffectFinished(true), then destroys
        /// when asked; a pooled layer (with its own destroy method) is never destroyed here.
        /// </summary>
        public void RemoveLayer(GameObject layer, bool showFade = true, bool destroy = true)
        {
            // An entry already being removed is skipped, so a second call for the same layer does
            // nothing.
            Layer entry = mLayers.FirstOrDefault(l => l.Object == layer && !l.Removing);
            if (entry == null)
            {
                return;
            }

            entry.Removing = true;
            // The fade can only be switched off here, never turned on.
            entry.ShowFade &= showFade;
            // A layer carrying a BaseObjectDestroyMethod is never destroyed here, whatever destroy
            // says.
            entry.DestroyWhenRemoved = destroy && layer.GetComponent<BaseObjectDestroyMethod>() == null;
            entry.EffectLeft = EffectDuration;
            entry.Receivable.OnLayerEffectStarted(true);
        }

        /// <summary>No effect, no effect calls, nothing destroyed.</summary>
        public void RemoveLayerInstantly(GameObject layer, bool showFade = true)
        {
            // Drops the entry without calling any hook, even mid-effect, so a pending
            // OnLayerEffectFinished never comes; the object stays alive.
            mLayers.RemoveAll(l => l.Object == layer);
        }

        public void OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            // InputAllowed is checked again before each layer, so a handler that starts a blocking
            // effect or turns ListenInputs off stops the fall at once.
            for (int i = mLayers.Count - 1; i >= 0 && InputAllowed; i--)
            {
                Layer layer = mLayers[i];
                // A layer being removed is passed over. A layer with a fade ends the fall even
                // when it consumed nothing: with A (no fade), B (fade) and C (missed) from the
                // bottom up, B stops the touch and A never sees it.
                if (!layer.Removing && (layer.Receivable.OnTouch(screenPosition, touchPhase, fingerId) || layer.ShowFade))
                {
                    return;
                }
            }
        }

        public void OnEscapeKeyDown()
        {
            // Layers being removed are skipped, so Escape goes to the newest layer still showing.
            Layer top = mLayers.LastOrDefault(l => !l.Removing);
            if (top != null && InputAllowed)
            {
                top.Receivable.OnEscapeKeyDown();
            }
        }

        private void Update()
        {
            // Entries whose object was destroyed elsewhere leave first, and no hook is called for
            // them.
            mLayers.RemoveAll(layer => layer.Object == null);
            // Loops over a copy, since finished removals leave mLayers inside the loop.
            foreach (Layer layer in mLayers.Where(l => l.EffectLeft > 0).ToList())
            {
                // Time past zero is not carried over; the effect ends in the first frame that
                // takes it to zero or below.
                layer.EffectLeft -= Time.deltaTime;
                if (layer.EffectLeft > 0)
                {
                    continue;
                }

                if (layer.Removing)
                {
                    // The entry leaves before the finish hook, so the hook and anything it calls
                    // already see the layer gone.
                    mLayers.Remove(layer);
                }

                layer.Receivable.OnLayerEffectFinished(layer.Removing);
                if (layer.DestroyWhenRemoved)
                {
                    // Set only by RemoveLayer, so a layer that has just been shown is never
                    // destroyed here.
                    Destroy(layer.Object);
                }
            }
        }

        private class Layer
        {
            public GameObject Object;
            public IInputReceivable Receivable;
            public bool ShowFade, BlocksInputDuringEffect, Removing, DestroyWhenRemoved;
            public float EffectLeft;
        }
    }
}
