// Stand-in for JalvinixProductUtils.Module, the host's module loading (not to be had): the registrar base
// that joins a module's classes into the host's Unity container, and the resolver interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalvinixProductModuleApi.Device;
using JalvinixProductModuleApi.Dtos;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;

namespace JalvinixProductUtils.Module
{
    public interface IModuleRegistrar
    {
        string Id { get; }
        void Register(UnityContainer container, bool isDevelopment);
    }

    public interface IContextResolver
    {
        T Resolve<T>(params ResolverOverride[] overrides);
    }

    public interface IDeviceControllerResolver
    {
        ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType);
        ISpecificDeviceController Get(EntityId electronicId);
        void Unregister(EntityId electronicId);
        void UnregisterAll();
    }

    public static class DevelopmentHolder
    {
        public static bool IsDevelopment { get; set; }
    }

    internal class ContainerContextResolver : IContextResolver
    {
        private readonly IUnityContainer _container;

        public ContainerContextResolver(IUnityContainer container)
        {
            _container = container;
        }

        public T Resolve<T>(params ResolverOverride[] overrides)
        {
            return _container.Resolve<T>(overrides);
        }
    }

    internal static class LoadableTypes
    {
        /// <summary>
        /// The types of the assembly that load; under Mono those built on WPF do not, or fail at their first check.
        /// </summary>
        public static IEnumerable<Type> Of(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes().Where(IsLoadable);
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null && IsLoadable(type));
            }
        }

        private static bool IsLoadable(Type type)
        {
            try
            {
                typeof(IDisposable).IsAssignableFrom(type);
                return true;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }

    public abstract class AbstracModuleRegistrar : IModuleRegistrar
    {
        protected abstract Assembly AssemblyRegistrar { get; }

        public abstract string Id { get; }

        public void Register(UnityContainer container, bool isDevelopment)
        {
            SetDevelopmentMode(isDevelopment, container);
            container.RegisterInstance<IContextResolver>(new ContainerContextResolver(container));
            var classes = LoadableTypes.Of(AssemblyRegistrar).Where(type => type.IsClass && !type.IsAbstract).ToList();
            foreach (var type in classes)
            {
                var contract = type.GetInterface("I" + type.Name);
                if (contract == null)
                {
                    continue;
                }

                if (type.Name.EndsWith("Holder"))
                {
                    container.RegisterType(contract, type, new ContainerControlledLifetimeManager());
                }
                else
                {
                    container.RegisterType(contract, type);
                }
            }

            var resolver = classes.First(type => typeof(IDeviceControllerResolver).IsAssignableFrom(type));
            container.RegisterType(typeof(IDeviceControllerResolver), resolver, Id);
            RegisterModule(container, isDevelopment);
        }

        protected abstract void RegisterModule(UnityContainer container, bool isDevelopment);

        protected virtual void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
        {
            DevelopmentHolder.IsDevelopment = isDevelopment;
        }

        protected bool IsClassFromCurrentOrReferencedAssemblyExclude(Type type, string[] referencedAssemblies)
        {
            return type.Assembly != AssemblyRegistrar && !referencedAssemblies.Contains(type.Assembly.FullName);
        }
    }
}
