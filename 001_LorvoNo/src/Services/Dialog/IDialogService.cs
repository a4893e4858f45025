/*
 * Async dialogs: an alert, a yes/no confirmation with default or custom button captions, and an
 * action sheet with cancel text and buttons.
 */
using System.Threading.Tasks;

namespace LorvoNo.Services.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
        Task<bool> ShowConfirmAsync(string message, string title);
        Task<bool> ShowConfirmAsync(string message, string title, string yesTitle, string noTitle);
        Task<string> ShowActionSheetAsync(string title, string canceltext, string[] buttons);
    }
}
