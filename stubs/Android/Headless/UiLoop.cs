// Stand-in for the Android main (UI) thread: one thread that runs posted work in order,
// as the device's Looper does. Exceptions thrown on it, which crash the app on a device, are
// printed and kept with what the screen showed.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace HeadlessForms
{
    public class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
        readonly Thread hilo;

        /// <summary>Runs after each work item (the platform uses it to send Appearing/Disappearing).</summary>
        public Action AfterEach;

        public UiLoop()
        {
            hilo = new Thread(Loop) { IsBackground = true, Name = "UI" };
            hilo.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == hilo;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var accion in cola.GetConsumingEnumerable())
            {
                try
                {
                    accion();
                    AfterEach?.Invoke();
                }
                catch (Exception e)
                {
                    Headless.Show("[UI EXCEPTION] " + e);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => cola.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
                d(state);
            else
                InvokeAsync(() => { d(state); return Task.CompletedTask; }).GetAwaiter().GetResult();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the work on the UI thread and completes when it (and the task it returns) ends.</summary>
        public Task InvokeAsync(Func<Task> trabajo)
        {
            var fin = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            cola.Add(async () =>
            {
                try
                {
                    await trabajo();
                    fin.SetResult(true);
                }
                catch (Exception e)
                {
                    fin.SetException(e);
                }
            });
            return fin.Task;
        }

        public T Invoke<T>(Func<T> trabajo)
        {
            if (IsUiThread)
                return trabajo();
            T resultado = default(T);
            InvokeAsync(() => { resultado = trabajo(); return Task.CompletedTask; }).GetAwaiter().GetResult();
            return resultado;
        }
    }
}
