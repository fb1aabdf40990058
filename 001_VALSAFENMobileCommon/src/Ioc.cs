using System;
using System.Collections.Generic;
using Autofac;
using XLabs.Ioc;
using XLabs.Ioc.Autofac;

namespace VALSAFEN.Mobile.Common
{

    /// <summary>
    /// Thin wrapper over the XLabs static Resolver. The resolver is backed by one Autofac
    /// container.
    /// </summary>
    public static class Ioc
    {
        /// <summary>
        /// Creates and sets an <see cref="IResolver"/> through an <see cref="IDependencyContainer"/>.
        /// Only use before <see cref="Ioc.EnsureInitialized"/> was called. Only works if not IResolver is set.
        /// </summary>
        public static void EnsureInitialized(Action<ContainerBuilder> registrationActions, Action afterXLabsResolverSet = null, Action<ContainerBuilder> rewriteRegistrationActions = null)
        { 
            // Does nothing once a resolver is set. A second call neither rebuilds nor applies any
            // of its actions.
            if (!Resolver.IsSet)
            {
                var builder = new ContainerBuilder();
                if (registrationActions != null)
                {
                    registrationActions(builder);
                }

                var autofacContainer = builder.Build();

                var container = new AutofacContainer(autofacContainer);
                // The wrapper is registered as IDependencyContainer so that Update can resolve it
                // later.
                container.Register<IDependencyContainer>(container);

                // The resolver is set before the callback so that code inside
                // afterXLabsResolverSet can already resolve.
                Resolver.SetResolver(container.GetResolver());

                if (afterXLabsResolverSet != null)
                {
                    afterXLabsResolverSet();
                }

                // After XLabs container overwrites our container, we have to rewrite it. :(
                // Necessary e.g when we need to Resolve to make an early Register (like a ViewModelLocator wants to be available early)
                // But for resolve, we need a proper container
                if (rewriteRegistrationActions != null)
                {
                    var rewriteBuilder = new ContainerBuilder();
                    rewriteRegistrationActions(rewriteBuilder);

                    // Writes the extra registrations into the already-built container. Later
                    // registrations override earlier ones for the same service.
                    rewriteBuilder.Update(autofacContainer);
                }
            }
        }

        /// <summary>
        /// Some more regitrations can be made by this method.
        /// </summary>
        public static void Update(Action<IDependencyContainer> registrationActions)
        {
            // Throws or fails to resolve if EnsureInitialized has not run, because
            // IDependencyContainer is registered only there.
            var container = Resolve<IDependencyContainer>();

            if (registrationActions != null)
            {
                registrationActions(container);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Ioc"/> has been initialized.
        /// </summary>
        public static bool IsSet => Resolver.IsSet;

        /// <summary>
        /// Determines whether the specified type is registered.
        /// </summary>
        public static bool CanResolve<T>() where T : class
        {
            return Resolver.IsRegistered<T>();
        }

        /// <summary>
        /// Resolves the specified type.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            return Resolver.Resolve<T>();
        }

        /// <summary>
        /// Resolves all instances of a specific type.
        /// </summary>
        public static IEnumerable<T> ResolveAll<T>() where T : class
        {
            return Resolver.ResolveAll<T>();
        }

        /// <summary>
        /// Resets the resolver.
        /// </summary>
        public static void ResetResolver()
        {
            // Clears the global resolver. After this, EnsureInitialized will build a fresh
            // container.
            Resolver.ResetResolver();
        }
    }
}
