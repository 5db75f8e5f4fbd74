// Stand-in for Unity.Interception (not served). A plain stand-in: it makes no proxy, so resolving an
// intercepted registration gives the registered class itself.
using Unity.Extension;
using Unity.Injection;

namespace Unity.Interception.ContainerIntegration
{
    public class Interception : UnityContainerExtension
    {
        protected override void Initialize()
        {
        }
    }

    public class InterceptionBehavior<TBehavior> : InjectionMember
    {
    }

    public class Interceptor<TInterceptor> : InjectionMember
    {
    }
}

namespace Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception
{
    public class InterfaceInterceptor
    {
    }
}
