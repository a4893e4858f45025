/*
 * Bridges a named element event to an ICommand for bindings. OnAttachedTo copies the element's
 * binding context, follows its later changes through OnBindingContextChanged, then finds EventName
 * by reflection and hooks OnEvent to it; OnDetachingFrom undoes this in reverse. element,
 * eventInfo and handler are kept between attach and detach because removal needs the same
 * EventInfo and the same delegate instance. When the event fires, OnEvent picks the parameter and
 * runs Command only if CanExecute agrees.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorvoNo.Behaviors
{
    /// <summary>
    /// Runs Command when the element raises the event named by EventName; the command gets the
    /// converted event args when EventArgsConverter is set, otherwise CommandParameter.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        /// <summary>
        /// EventName is read only once, in OnAttachedTo, so it must be set before the behavior is
        /// attached; changing it later does not move the handler.
        /// </summary>
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IValueConverter EventArgsConverter
        {
            get { return (IValueConverter)GetValue(EventArgsConverterProperty); }
            set { SetValue(EventArgsConverterProperty, value); }
        }

        private VisualElement element;
        private EventInfo eventInfo;
        private Delegate handler;

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            element = bindable;
            // Behaviors do not inherit the binding context, so Command binds against the element's.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            // GetRuntimeEvent returns null when the runtime type has no public event of that name,
            // and the next line then fails on eventInfo.EventHandlerType, so EventName must match
            // an event on the element.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            // OnEvent's (object, EventArgs) signature binds to any handler type whose args derive
            // from EventArgs, e.g. EventHandler<TextChangedEventArgs>, because delegate creation
            // allows parameter contravariance.
            handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            BindingContext = null;
            element = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = element.BindingContext;
        }

        public void OnEvent(object sender, EventArgs e)
        {
            if (Command == null)
                return;

            // The converter gets the raw event args, with targetType object and a null parameter
            // and culture; while it is set, CommandParameter is ignored.
            object parameter = EventArgsConverter != null
                ? EventArgsConverter.Convert(e, typeof(object), null, null)
                : CommandParameter;

            if (Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
