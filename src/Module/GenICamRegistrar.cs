/*
 * Registers the GenICam module in a Unity container when MEF loads it as an IModuleRegistrar. It
 * maps the interceptor controller interface with interception enabled and then runs the shared UI
 * registrar. Last, it auto-registers the UI device systems, device errors, keyed properties,
 * widget reducers and module images found in this module's assemblies as singletons.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using GenICamDriverModule.Device;
using GenICamModuleSdk.Device;
using GenICamModuleSdk.Utils;
using GeneralModuleUi.Device;
using GeneralModuleUi.Module;
using GeneralModuleUi.Redux;
using JalvinixProductModuleApi.Dtos;
using JalvinixProductUtils.Module;
using Unity;
using Unity.AutoRegistration;
using Unity.Injection;
using Unity.Interception;
using Unity.Interception.ContainerIntegration;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using Unity.Lifetime;
using Unity.Registration;

namespace GenICamDriverModule.Module
{
    /// <summary>
    /// The Id metadata repeats the value of the Id property below, and nothing links the two
    /// strings.
    /// </summary>
    [Export(typeof(IModuleRegistrar))]
    [ExportMetadata("Id", "GenICamCamera")]
    [ExportMetadata("Version", 1)]
    public class GenICamRegistrar : AbstracModuleRegistrar
    {
        protected override Assembly AssemblyRegistrar
        {
            get { return Assembly.GetExecutingAssembly(); }
        }

        public override string Id
        {
            get { return "GenICamCamera"; }
        }

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            // The Interception extension has to be added before the registration below, whose
            // interceptor and behavior members depend on it.
            container.AddNewExtension<Interception>();
            var injectionMember = new List<InjectionMember>()
            {
                new InterceptionBehavior<InterceptionBehavior>(),
                new Interceptor<InterfaceInterceptor>(),
            };
            // PerResolveLifetimeManager gives a new instance for each Resolve call, so each
            // electronics id that is resolved gets its own controller.
            container.RegisterType<IGenICamInterceptorController, GenICamInterceptorController>(new PerResolveLifetimeManager(), injectionMember.ToArray());
            var generalModuleRegistrar = new GeneralUiRegistrar();
            generalModuleRegistrar.Register(container, isDevelopment);
            RegisterModuleErrorsAndProperties(container);
        }

        protected void RegisterModuleErrorsAndProperties(UnityContainer container)
        {
            var referencedAssemblies = GetReferencedAssemblies();
            // Most types are registered under their type name, so several implementations of one
            // interface can sit side by side; module images use the default unnamed registration.
            container.ConfigureAutoRegistration()
                .Exclude(type => IsClassFromCurrentOrReferencedAssemblyExclude(type, referencedAssemblies)).
                    Include(If.Implements<IUiDeviceSystem>, Then.Register().UsingSingletonMode().WithTypeName()).
                    Include(If.Implements<IDeviceError>, Then.Register().UsingSingletonMode().WithTypeName()).
                    Include(If.Implements<IPropertyWithKey>, Then.Register().UsingSingletonMode().WithTypeName()).
                    Include(If.Implements<IWidgetReducer>, Then.Register().UsingSingletonMode().WithTypeName()).
                    Include(If.Implements<IModuleImage>, Then.Register().UsingSingletonMode()).
                    ApplyAutoRegistration();
        }

        protected string[] GetReferencedAssemblies()
        {
            // Keeps only the referenced assemblies with an empty public key token, that is the
            // unsigned ones, and returns their full names for the exclude filter.
            return Assembly.GetExecutingAssembly().GetReferencedAssemblies().Where(assembly => assembly.GetPublicKeyToken().Length == 0)
                .Select(assemblyWithName => assemblyWithName.FullName)
                .ToArray();
        }

        protected override void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
        {
            base.SetDevelopmentMode(isDevelopment, container);
            GenICamSdkConstants.IsDevelopment = DevelopmentHolder.IsDevelopment;
        }
    }
}
