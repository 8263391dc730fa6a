/*
 * Replaces the dialog helper in tests. Warning and unsupported-operation calls append a text to
 * Warnings, and every confirmation or message call returns true without showing anything, so runs
 * that would ask the user go on unattended.
 */
using System.Collections.Generic;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.ViewModelUtilities;

namespace MultiProjectionAutoAlignment.Tests.Support
{
    /// <summary>
    /// Test helper: records the warnings instead of showing them and accepts every confirmation.
    /// (DialogHelper cannot show one under Mono: its WindowsBase lacks Dispatcher.Invoke(Action).)
    /// </summary>
    public sealed class RecordingDialogHelper : IDialogHelper
    {
        /// <summary>
        /// Texts in call order, kept for the test to inspect; nothing in this class clears the
        /// list.
        /// </summary>
        public List<string> Warnings { get; } = new List<string>();
        public InteractionRequest<Notification> WarningMessageRequest { get; } = new InteractionRequest<Notification>();
        public InteractionRequest<Notification> NormalMessageRequest { get; } = new InteractionRequest<Notification>();
        public InteractionRequest<Notification> ConfirmOkCancelRequest { get; } = new InteractionRequest<Notification>();
        public InteractionRequest<Notification> ConfirmYesNoRequest { get; } = new InteractionRequest<Notification>();
        public void ShowWarningMessageDialog(string message) => Warnings.Add(message);
        /// <summary>
        /// Records the projector's ToString text, since there is no message to store.
        /// </summary>
        public void ShowUnsupportedOperationMessageDialog(Projector projector) => Warnings.Add(projector.ToString());
        /// <summary>
        /// Always answers yes, so code asking about power or termination continues as if the user
        /// confirmed.
        /// </summary>
        public bool ShowTurnOnPowerConfirmDialog() => true;
        public bool ShowTurnOffPowerConfirmDialog() => true;
        public bool TerminateConfirmDialog() => true;
        public bool ShowMessageDialog(string message) => true;
    }
}
