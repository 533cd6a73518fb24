namespace VALSALOR.MailEngine.My
{
    /// <summary>
    /// The My object of the program: My.Application, My.Computer and My.User.
    /// </summary>
    internal static class MyProject
    {
        private static readonly DomainModel.My.MyApplication _Application = new DomainModel.My.MyApplication();
        private static readonly DomainModel.My.MyComputer _Computer = new DomainModel.My.MyComputer();
        private static readonly global::Microsoft.VisualBasic.ApplicationServices.User _User = new global::Microsoft.VisualBasic.ApplicationServices.User();

        internal static DomainModel.My.MyApplication Application
        {
            get { return _Application; }
        }

        internal static DomainModel.My.MyComputer Computer
        {
            get { return _Computer; }
        }

        internal static global::Microsoft.VisualBasic.ApplicationServices.User User
        {
            get { return _User; }
        }
    }
}
