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
            return navigateBehavior.OnEvent;
        }
    }
}
