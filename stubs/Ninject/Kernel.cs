// Replacement for Ninject, which is not served: the kernel and module members the add-in calls,
// handing the work on to Microsoft.Extensions.DependencyInjection.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Ninject.Modules;

namespace Ninject
{
    /// <summary>
    /// What a ToMethod binding's method is given.
    /// </summary>
    public interface IContext
    {
    }

    public interface IKernel
    {
        T Get<T>();
    }

    public class StandardKernel : IKernel, IContext
    {
        private readonly IServiceProvider _provider;

        public StandardKernel(params NinjectModule[] modules)
        {
            IServiceCollection services = new ServiceCollection();
            foreach (var module in modules)
            {
                module.Load();
                foreach (var binding in module.Bindings) services.Add(binding(this));
            }

            _provider = services.BuildServiceProvider();
        }

        /// <summary>
        /// A concrete class that no module binds is built with its constructor's arguments resolved.
        /// </summary>
        public T Get<T>() => (T)(_provider.GetService(typeof(T)) ?? ActivatorUtilities.CreateInstance(_provider, typeof(T)));
    }
}

namespace Ninject.Modules
{
    public abstract class NinjectModule
    {
        internal List<Func<IContext, ServiceDescriptor>> Bindings { get; } = new();

        public abstract void Load();

        protected Binding<T> Bind<T>()
        {
            var binding = new Binding<T>();
            Bindings.Add(binding.ToDescriptor);
            return binding;
        }
    }

    /// <summary>
    /// Transient unless InSingletonScope is called.
    /// </summary>
    public class Binding<T>
    {
        private Type _implementation;
        private Func<IContext, T> _method;
        private ServiceLifetime _lifetime = ServiceLifetime.Transient;

        public Binding<T> To<TImplementation>() where TImplementation : T
        {
            _implementation = typeof(TImplementation);
            return this;
        }

        public Binding<T> ToMethod(Func<IContext, T> method)
        {
            _method = method;
            return this;
        }

        public void InSingletonScope() => _lifetime = ServiceLifetime.Singleton;

        internal ServiceDescriptor ToDescriptor(IContext context) => _method == null
            ? new ServiceDescriptor(typeof(T), _implementation, _lifetime)
            : new ServiceDescriptor(typeof(T), _ => _method(context), _lifetime);
    }
}
