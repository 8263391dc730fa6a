/*
 * Declares dialog support for view models: four InteractionRequest properties of Notification, a
 * warning message method, an unsupported-operation message method that takes a Projector, and
 * confirmation and message methods that return bool.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;

namespace MultiProjectionAutoAlignment.ViewModelUtilities
{
    public interface IDialogHelper
    {
        InteractionRequest<Notification> WarningMessageRequest { get; }
        InteractionRequest<Notification> NormalMessageRequest { get; }
        InteractionRequest<Notification> ConfirmOkCancelRequest { get; }
        InteractionRequest<Notification> ConfirmYesNoRequest { get; }
        void ShowWarningMessageDialog(string message);
        void ShowUnsupportedOperationMessageDialog(Projector projector);
        bool ShowTurnOnPowerConfirmDialog();
        bool ShowTurnOffPowerConfirmDialog();
        bool TerminateConfirmDialog();
        bool ShowMessageDialog(string message);
    }
}
