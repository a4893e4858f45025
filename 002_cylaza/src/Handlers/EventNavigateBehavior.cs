using System;
using LorvoNo.Behaviors;

namespace cylaza.Handlers
{
    /// <summary>
    /// Turns an EventToCommandBehavior into a plain handler, so a page can run the behavior's
    /// command from one of its own events (e.g. Appearing) without attaching the behavior.
    /// </summary>
    public static class EventNavigateBehavior
    {
        public static EventHandler ExecuteNavigateBehavior(EventToCommandBehavior navigateBehavior)
        {
            return (sender, e) =>
            {
                if (navigateBehavior.Command == null)
                    return;

                object parameter = navigateBehavior.EventArgsConverter != null
                    ? navigateBehavior.EventArgsConverter.Convert(e, typeof(object), null, null)
                    : navigateBehavior.CommandParameter;

                if (navigateBehavior.Command.CanExecute(parameter))
                    navigateBehavior.Command.Execute(parameter);
            };
        }
    }
}
