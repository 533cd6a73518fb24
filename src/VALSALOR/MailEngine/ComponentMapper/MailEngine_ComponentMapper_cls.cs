using Microsoft.Practices.Unity;
using ralfw.Unity;

using VALSALOR.MailEngine.Contracts;

namespace VALSALOR.MailEngine.ComponentMapper
{
    /// <summary>
    /// Registers the mail contracts in the shared container. One MailIplementsContracts instance
    /// serves all three, so results written through one contract are read through the others.
    /// </summary>
    public static class MailEngine_ComponentMapper_cls
    {
        public static void Map()
        {
            MailIplementsContracts MailImplementation = new MailIplementsContracts();
            IUnityContainer Container = ContainerProvider.Get();
            Container.RegisterInstance<IMailData>(MailImplementation);
            Container.RegisterInstance<IMailServerConfig>(MailImplementation);
            Container.RegisterInstance<IMailAction>(MailImplementation);
        }
    }
}
