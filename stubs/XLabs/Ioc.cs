// Stand-in for XLabs.Ioc and XLabs.Ioc.Autofac (XLabs is not served by NuGet): written from the app's calls.
using System;
using System.Collections.Generic;
using Autofac;

namespace XLabs.Ioc
{
    /// <summary>
    /// Resolves registered services.
    /// </summary>
    public interface IResolver
    {
        T Resolve<T>() where T : class;

        object Resolve(Type type);

        IEnumerable<T> ResolveAll<T>() where T : class;

        bool IsRegistered<T>() where T : class;
    }

    /// <summary>
    /// A container that registrations can be added to after it was built.
    /// </summary>
    public interface IDependencyContainer
    {
        IDependencyContainer Register<T>(T instance) where T : class;

        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;

        IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T;

        IResolver GetResolver();
    }

    /// <summary>
    /// The process-wide resolver.
    /// </summary>
    public static class Resolver
    {
        private static IResolver _resolver;

        public static bool IsSet => _resolver != null;

        public static void SetResolver(IResolver resolver)
        {
            if (_resolver != null)
            {
                throw new InvalidOperationException("The resolver is already set.");
            }

            _resolver = resolver;
        }

        public static void ResetResolver()
        {
            _resolver = null;
        }

        public static T Resolve<T>() where T : class
        {
            return Current.Resolve<T>();
        }

        public static object Resolve(Type type)
        {
            return Current.Resolve(type);
        }

        public static IEnumerable<T> ResolveAll<T>() where T : class
        {
            return Current.ResolveAll<T>();
        }

        public static bool IsRegistered<T>() where T : class
        {
            return _resolver != null && _resolver.IsRegistered<T>();
        }

        private static IResolver Current => _resolver ?? throw new InvalidOperationException("The resolver is not set.");
    }
}

namespace XLabs.Ioc.Autofac
{
    /// <summary>
    /// <see cref="IDependencyContainer"/> and <see cref="IResolver"/> over one Autofac container.
    /// </summary>
    public class AutofacContainer : IDependencyContainer, IResolver
    {
        private readonly IContainer _container;

        public AutofacContainer(IContainer container)
        {
            _container = container;
        }

        public IResolver GetResolver()
        {
            return this;
        }

        public IDependencyContainer Register<T>(T instance) where T : class
        {
            return Update(b => b.RegisterInstance(instance).As<T>());
        }

        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            return Update(b => b.Register(c => func(this)).As<T>());
        }

        public IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T
        {
            return Update(b => b.RegisterType<TImpl>().As<T>());
        }

        public T Resolve<T>() where T : class
        {
            return _container.ResolveOptional<T>();
        }

        public object Resolve(Type type)
        {
            return _container.ResolveOptional(type);
        }

        public IEnumerable<T> ResolveAll<T>() where T : class
        {
            return _container.Resolve<IEnumerable<T>>();
        }

        public bool IsRegistered<T>() where T : class
        {
            return _container.IsRegistered<T>();
        }

        private IDependencyContainer Update(Action<ContainerBuilder> registration)
        {
            var builder = new ContainerBuilder();
            registration(builder);
            builder.Update(_container);
            return this;
        }
    }
}
