/*
 * Static Autofac setup: registrations collect on a lazily created builder, init builds the
 * container once, and Resolve reads from it.
 */
using Autofac;
using LorvoNo.Services.Dialog;
using LorvoNo.Services.Navigation;

namespace LorvoNo.Services.Container
{
    public class ContainerService
    {
        static IContainer _container;
        static ContainerBuilder builder = null;

        public static ContainerBuilder Builder
        {
            get
            {
                // The first access creates the builder and registers the dialog service per
                // request and the navigation service as one shared instance.
                if (builder == null)
                {
                    builder = new ContainerBuilder();
                    builder.RegisterType<DialogService>().As<IDialogService>();
                    builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
                }

                return builder;
            }
        }

        public static void init()
        {
            // The null check keeps Build from running a second time; registrations added through
            // Builder after init never reach the container.
            if (_container == null)
            {
                _container = Builder.Build();
            }
        }

        public static T Resolve<T>()
        {
            // init must run first, since _container stays null until then.
            return _container.Resolve<T>();
        }
    }
}
