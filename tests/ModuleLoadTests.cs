using GenICamModuleSdk.Utils;
using Unity;
using Xunit;

namespace GenICamDriverModule.Tests
{
    public class ModuleLoadTests
    {
        [Fact]
        public void RegistrarFoundThroughMefCarriesTheDevelopmentFlag()
        {
            var registrar = Example.Program.FindRegistrar("GenICamCamera");
            registrar.Register(new UnityContainer(), true);
            Assert.True(GenICamSdkConstants.IsDevelopment);
        }
    }
}
