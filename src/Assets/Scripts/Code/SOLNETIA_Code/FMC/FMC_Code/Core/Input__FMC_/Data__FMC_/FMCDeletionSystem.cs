using System;
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_
{
    /// <summary>
    /// Keeps what the CLR key deletes: a keypad character, the whole keypad,
    /// or (CLR on an empty keypad) the content of the next LR row pressed.
    /// </summary>
    public static class FMCDeletionSystem
    {
        public enum NormalModeDeletionTarget
        {
            CHAR,
            ENTIRE,
            LR
        }

        /// <summary>
        /// These fields are static, so every caller shares one deletion mode and one pending flag.
        /// </summary>
        private static NormalModeDeletionTarget _deletionMode = NormalModeDeletionTarget.CHAR;
        private static bool _awaitingDeletion = false;
        private static string deletionPendingMessage = "CLR";

        public static event Action<FlightplanWaypoint> OnUIDiscontinuityDeleted;

        public static void SetDeletionMode(NormalModeDeletionTarget mode)
        {
            _deletionMode = mode;
            if (mode != NormalModeDeletionTarget.LR) _awaitingDeletion = false; // a pending row deletion ends with its mode
        }
        public static NormalModeDeletionTarget GetDeletionMode() => _deletionMode;
        public static void SetAwaitingDeletion(bool awaiting) => _awaitingDeletion = awaiting;
        public static bool GetAwaitingDeletion() => _awaitingDeletion;
        public static string GetDeletionPendingMessage() => deletionPendingMessage;

        /// <summary>
        /// ENTIRE survives only while the keypad still has content; every other case falls back to
        /// CHAR. A pending row deletion is always cancelled.
        /// </summary>
        public static void ResetDeletionSystem()
        {
            // A message or copy left on the scratchpad stays whole: the next key replaces it, CLR clears it.
            if (_deletionMode != NormalModeDeletionTarget.ENTIRE || !FMCScreenRenderer.Instance.KeypadHasContent())
                SetDeletionMode(NormalModeDeletionTarget.CHAR);
            SetAwaitingDeletion(false);
        }

        /// <summary>
        /// Erases what the pressed LR row holds: on the F-PLN page the waypoint linked to it,
        /// else its saved value and flight plan field.
        /// </summary>
        public static void DeleteUIReaderContent(FmclrButton button)
        {
            FMCScreenRenderer.Instance.ClearKeypad();
            SetAwaitingDeletion(true); // clearing ended the LR mode; the row's click is still answered as a deletion

            // The waypoint lookup runs only on the routing page. On any other page, or for a row
            // with no waypoint, the row's database channel is erased instead.
            FlightplanWaypoint wp = FMCRoutingSystem.OnAppropriatePage() ? FMCRoutingSystem.TryGetFlightplanWaypointFromLrid(button.GetFmclrid()) : null;
            if (wp == null)
            {
                FMCDataRelay.instance.GetSelectedFMCDatabase().EraseData(button.GetLrChannel());
                FMCController.Instance.RefreshFMCPage();
            }
            else if (wp.IsDiscontinuity())
            {
                FMCRoutingSystem.instance.DeleteDiscontinuity(wp);
                // Only discontinuity deletions raise this event; the other two branches notify no
                // one.
                OnUIDiscontinuityDeleted?.Invoke(wp);
            }
            else
            {
                // Erasing refreshes the page (and so resets this system); a non-removable waypoint stays awaiting for the routing system.
                GlobalFlightData.Instance.GetFlightplanProfile().GetRoute().EraseWaypoint(wp);
            }

            Debug.Log("Deleted the content of (" + button.GetFmclrid().ToString() + ").");
        }
    }
}
