// Stand-in for Acr.UserDialogs, which no registry here serves: the loading dialog is a printed line.
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public void HideLoading()
        {
            Console.WriteLine("[loading dialog hidden]");
        }
    }
}
