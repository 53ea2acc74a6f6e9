/*
 * A static hub of parameterless events that lets game systems talk without holding references to
 * one another. Each event has a fire method that invokes it only when it has subscribers, because
 * invoking a null delegate throws NullReferenceException. The events carry no data, so a publisher
 * stores what listeners need in a static property first, as GameboardSystem does with CreatedTile
 * and TileExploreAnimationSystem with HiddenPosition. Handlers run synchronously, in subscription
 * order, inside the fire call.
 */
using UnityEngine;

namespace Picross
{
    /// <summary>
    /// Static events outlive scenes, so each subscribing system removes its handler in destructor;
    /// a handler left subscribed would still be called after its scene is unloaded.
    /// </summary>
    public class GameEvents
    {
        /// <summary>
        /// Every event shares this no-argument signature, so any payload has to travel through
        /// static state set before firing.
        /// </summary>
        public delegate void GameAction();
        /// <summary>
        /// Raised once from GameInitializationSystem's first Update, after which that component
        /// destroys itself; GameboardPreparationSystem paints the board on it.
        /// </summary>
        public static event GameAction OnFirstUpdate;

        /// <summary>
        /// Raised by the scene-switch coroutines one second before SceneManager.LoadScene, so
        /// listeners run while the old scene still exists.
        /// </summary>
        public static event GameAction OnLevelQuiting;
        /// <summary>
        /// GameCompletedSystem subscribes to show its panel, and GameboardPreparationSystem
        /// subscribes to repaint the layer.
        /// </summary>
        public static event GameAction OnLevelCompleted;
        public static event GameAction OnLevelFailed;
        public static event GameAction OnEscapePressed;

        public static event GameAction OnLayerCompleted;
        /// <summary>
        /// Fired 0.1 s after a layer switch, once the switch sound has started; it triggers a full
        /// repaint of the selected layer.
        /// </summary>
        public static event GameAction OnLayerModified;
        public static event GameAction OnLayerSwitched;
        public static event GameAction OnLayerSelectionButtonDown;

        public static event GameAction OnTilesSelected;
        public static event GameAction OnTileCreated;
        public static event GameAction OnTileSolved;
        /// <summary>
        /// Raised midway through a tile's explore animation, once the tile is scaled to zero, so it
        /// can be repainted while invisible.
        /// </summary>
        public static event GameAction OnTileHidden;
        public static event GameAction OnTileSolvingFinish;
        public static event GameAction OnTileRevealed;
        public static event GameAction OnTileRevealingFinish;
        /// <summary>
        /// Listeners read SolverSystem.SolvedPosition to learn which tile was explored.
        /// </summary>
        public static event GameAction OnTileExplored;

        public static event GameAction OnItemSelected;
        public static event GameAction OnItemPlaced;
        public static event GameAction OnItemPlacingCanceled;
        public static event GameAction OnItemActivated;
        public static event GameAction OnItemActivationFinished;
        public static event GameAction OnItemDepleted;
        public static event GameAction OnItemResupplied;
        public static event GameAction OnRewardFinished;

        public static event GameAction OnHintsInvalidated;
        public static event GameAction OnHintsComposed;

        public static event GameAction OnMusicTrackCompleted;

        /// <summary>
        /// The null test is the subscriber check; without it, firing an event that nobody listens
        /// to would throw.
        /// </summary>
        public static void fireFirstUpdate()
        {
            if (OnFirstUpdate != null) OnFirstUpdate();
        }

        public static void fireLevelQuiting()
        {
            if (OnLevelQuiting != null) OnLevelQuiting();
        }

        public static void fireLevelCompleted()
        {
            if (OnLevelCompleted != null) OnLevelCompleted();
        }

        public static void fireLevelFailed()
        {
            if (OnLevelFailed != null) OnLevelFailed();
        }

        public static void fireEscapePressed()
        {
            if (OnEscapePressed != null) OnEscapePressed();
        }

        public static void fireTileCreated()
        {
            if (OnTileCreated != null) OnTileCreated();
        }

        /// <summary>
        /// Raises OnTilesSelected, whose name is plural, unlike this method's.
        /// </summary>
        public static void fireTileSelected()
        {
            if (OnTilesSelected != null) OnTilesSelected();
        }

        public static void fireTileSolved()
        {
            if (OnTileSolved != null) OnTileSolved();
        }

        public static void fireTileHidden()
        {
            if (OnTileHidden != null) OnTileHidden();
        }

        public static void fireTileSolvingFinish()
        {
            if (OnTileSolvingFinish != null) OnTileSolvingFinish();
        }

        public static void fireTileRevealed()
        {
            if (OnTileRevealed != null) OnTileRevealed();
        }

        public static void fireTileRevealingFinish()
        {
            if (OnTileRevealingFinish != null) OnTileRevealingFinish();
        }

        public static void fireTileExplored()
        {
            if (OnTileExplored != null) OnTileExplored();
        }

        public static void fireLayerCompleted()
        {
            if (OnLayerCompleted != null) OnLayerCompleted();
        }

        public static void fireLayerSwitched()
        {
            if (OnLayerSwitched != null) OnLayerSwitched();
        }

        public static void fireLayerSelectionButtonDown()
        {
            if (OnLayerSelectionButtonDown != null) OnLayerSelectionButtonDown();
        }

        public static void fireLayerModified()
        {
            if (OnLayerModified != null) OnLayerModified();
        }

        public static void fireItemSelected()
        {
            if (OnItemSelected != null) OnItemSelected();
        }

        public static void fireItemPlaced()
        {
            if (OnItemPlaced != null) OnItemPlaced();
        }

        public static void fireItemPlacingCanceled()
        {
            if (OnItemPlacingCanceled != null) OnItemPlacingCanceled();
        }

        public static void fireItemActivated()
        {
            if (OnItemActivated != null) OnItemActivated();
        }

        public static void fireItemActivationFinished()
        {
            if (OnItemActivationFinished != null) OnItemActivationFinished();
        }

        public static void fireItemDepleted()
        {
            if (OnItemDepleted != null) OnItemDepleted();
        }

        public static void fireItemResupplied()
        {
            if (OnItemResupplied != null) OnItemResupplied();
        }

        public static void fireRewardFinished()
        {
            if (OnRewardFinished != null) OnRewardFinished();
        }

        public static void fireHintsInvalidated()
        {
            if (OnHintsInvalidated != null) OnHintsInvalidated();
        }

        public static void fireHintsComposed()
        {
            if (OnHintsComposed != null) OnHintsComposed();
        }

        public static void fireMusicTrackCompleted()
        {
            if (OnMusicTrackCompleted != null) OnMusicTrackCompleted();
        }
    }
}
