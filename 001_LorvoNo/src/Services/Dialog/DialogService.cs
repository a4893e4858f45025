/*
 * Wraps Acr.UserDialogs behind IDialogService for alerts, yes/no confirms, text prompts and action
 * sheets, returning the library's tasks or awaited results.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace LorvoNo.Services.Dialog
{
    public class DialogService : IDialogService
    {
        #region Implementación de la interfaz

        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }

        public async Task<bool> ShowConfirmAsync(string message, string title)
        {
            // Supplies Spanish "Sí" and "No" as the button labels.
            return await ShowConfirmAsync(message, title, "Sí", "No");
        }

        public async Task<bool> ShowConfirmAsync(string message, string title, string yesTitle, string noTitle)
        {
            // A null no-label is turned into an empty string before reaching the library.
            noTitle = string.IsNullOrEmpty(noTitle) ? string.Empty : noTitle;

            return await UserDialogs.Instance.ConfirmAsync(message, title, yesTitle, noTitle);
        }

        public async Task<string> ShowPromptAsync(string message, string title, string oktext, string canceltext, string placeholder)
        {
            var result = await UserDialogs.Instance.PromptAsync(message, title, placeholder: placeholder, okText: oktext, cancelText: canceltext);

            // A cancelled prompt returns an empty string, so the caller cannot tell it apart from
            // an empty entry.
            return result.Ok ? result.Text : string.Empty;
        }

        public async Task<string> ShowActionSheetAsync(string title, string canceltext, string[] buttons)
        {
            // The two nulls leave out a destructive button and a cancellation token; the buttons
            // array supplies the choices.
            return await UserDialogs.Instance.ActionSheetAsync(title, canceltext, null, null, buttons);
        }

        public IDisposable ShowActionSheet(ActionSheetConfig config)
        {
            // Returns the handle the library gives back for the sheet built from config.
            return UserDialogs.Instance.ActionSheet(config);
        }

        #endregion
    }
}
