// Stand-in for Acr.UserDialogs: dialogs are printed to the console and recorded in UserDialogs.Shown;
// answers come from the queues a host or test fills, and with none queued the first choice is taken.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();

        /// <summary>On a device this hands the dialogs their activity; here they show on the console.</summary>
        public static void Init(object activity) { }

        /// <summary>Every dialog shown, as printed.</summary>
        public static List<string> Shown { get; } = new List<string>();

        public static ConcurrentQueue<bool> ConfirmAnswers { get; } = new ConcurrentQueue<bool>();

        /// <summary>Text of the button chosen in the next action sheets.</summary>
        public static ConcurrentQueue<string> ActionSheetAnswers { get; } = new ConcurrentQueue<string>();

        /// <summary>Text entered in the next prompts; null cancels.</summary>
        public static ConcurrentQueue<string> PromptAnswers { get; } = new ConcurrentQueue<string>();

        internal static void Show(string line)
        {
            lock (Shown) Shown.Add(line);
            Console.WriteLine(line);
        }
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null);
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        IDisposable ActionSheet(ActionSheetConfig config);
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }

        public string Text { get; }
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text) => Text = text;

        public string Text { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Message { get; set; }

        public ActionSheetOption Cancel { get; set; }
    }

    internal class ConsoleUserDialogs : IUserDialogs
    {
        class Closed : IDisposable { public void Dispose() { } }

        /// <summary>
        /// This only prints and records the alert. Disposing the returned handle does nothing,
        /// whereas in Acr.UserDialogs it closes the dialog.
        /// </summary>
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            UserDialogs.Show($"[ALERT] {title}: {message} [{okText}]");
            return new Closed();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            // An empty queue gives true, the OK choice. A queued false gives false: TryDequeue
            // succeeds, so !true || false is false. Cancel tokens are ignored throughout this
            // stub.
            bool answer = !UserDialogs.ConfirmAnswers.TryDequeue(out bool queued) || queued;
            UserDialogs.Show($"[CONFIRM] {title}: {message} [{okText}/{cancelText}] -> {(answer ? okText : cancelText)}");
            return Task.FromResult(answer);
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null)
        {
            // A queued null gives Ok false with empty text, and an empty queue gives Ok true with
            // empty text, as if OK were tapped at once.
            var result = UserDialogs.PromptAnswers.TryDequeue(out string text)
                ? new PromptResult(text != null, text ?? "")
                : new PromptResult(true, "");
            UserDialogs.Show($"[PROMPT] {title}: {message} ({placeholder}) [{okText}/{cancelText}] -> {(result.Ok ? okText + " \"" + result.Text + "\"" : cancelText)}");
            return Task.FromResult(result);
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var options = (buttons ?? new string[0]).Concat(new[] { destructive, cancel }).Where(b => b != null).ToArray();
            string answer = UserDialogs.ActionSheetAnswers.TryDequeue(out string queued) ? queued : options.FirstOrDefault();
            UserDialogs.Show($"[ACTIONSHEET] {title}: {string.Join(" | ", options)} -> {answer}");
            return Task.FromResult(answer);
        }

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            UserDialogs.Show($"[ACTIONSHEET] {config.Message} [{config.Cancel?.Text}]");
            return new Closed();
        }
    }
}
