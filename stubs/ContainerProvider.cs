// Stand-in for ralfw.Unity.ContainerProvider (a library that is not on NuGet): hands out one
// shared Unity container for the whole program.
using Microsoft.Practices.Unity;

namespace ralfw.Unity
{
    public static class ContainerProvider
    {
        private static readonly IUnityContainer Container = new UnityContainer();

        public static IUnityContainer Get()
        {
            return Container;
        }
    }
}
