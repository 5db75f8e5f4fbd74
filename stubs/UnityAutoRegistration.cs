// Stand-in for Unity.AutoRegistration (not served): scans the loaded assemblies' loadable concrete classes
// and registers each included one under its interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using JalvinixProductUtils.Module;

namespace Unity.AutoRegistration
{
    public static class AutoRegistrationExtensions
    {
        public static AutoRegistration ConfigureAutoRegistration(this IUnityContainer container)
        {
            return new AutoRegistration(container);
        }
    }

    public class AutoRegistration
    {
        private readonly IUnityContainer _container;
        private readonly List<Predicate<Type>> _exclusions = new List<Predicate<Type>>();
        private readonly List<Tuple<Predicate<Type>, RegistrationOptions>> _inclusions = new List<Tuple<Predicate<Type>, RegistrationOptions>>();

        public AutoRegistration(IUnityContainer container)
        {
            _container = container;
        }

        public AutoRegistration Exclude(Predicate<Type> filter)
        {
            _exclusions.Add(filter);
            return this;
        }

        public AutoRegistration Include(Predicate<Type> filter, RegistrationOptions options)
        {
            _inclusions.Add(Tuple.Create(filter, options));
            return this;
        }

        public void ApplyAutoRegistration()
        {
            var classes = AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic)
                .SelectMany(LoadableTypes.Of)
                .Where(type => type.IsClass && !type.IsAbstract && !_exclusions.Any(exclude => exclude(type)));
            foreach (var type in classes)
            {
                foreach (var inclusion in _inclusions.Where(inclusion => inclusion.Item1(type)))
                {
                    inclusion.Item2.Register(_container, type);
                }
            }
        }
    }

    public static class If
    {
        public static bool Implements<TContract>(Type type)
        {
            return typeof(TContract).IsAssignableFrom(type);
        }
    }

    public static class Then
    {
        public static RegistrationOptions Register()
        {
            return new RegistrationOptions();
        }
    }

    public class RegistrationOptions
    {
        private bool _singleton;
        private bool _withTypeName;

        public RegistrationOptions UsingSingletonMode()
        {
            _singleton = true;
            return this;
        }

        public RegistrationOptions WithTypeName()
        {
            _withTypeName = true;
            return this;
        }

        internal void Register(IUnityContainer container, Type type)
        {
            var name = _withTypeName ? type.Name : null;
            if (_singleton)
            {
                container.RegisterSingleton(type, name);
            }

            foreach (var contract in type.GetInterfaces())
            {
                container.RegisterType(contract, type, name);
            }
        }
    }
}
