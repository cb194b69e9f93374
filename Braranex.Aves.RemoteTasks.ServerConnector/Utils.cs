using System;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.DTOs;
using System.Windows.Forms;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    /// <summary>
    /// Provides a set of common utils for making server requests
    /// </summary>
    public abstract class Utils
    {
        /// <summary>
        /// Gets an (<see cref="ContextInformationsDTO"/>) filled with current execution context characteristics.
        /// </summary>
        /// <returns></returns>
        public static ContextInformationsDTO GetCurrentContextInfo()
        {
            // AvesVersion is always left null here.
            return new ContextInformationsDTO()
            {
                FullMachineName = Environment.MachineName,
                FullUsername = StringExtensions.IsEmpty(Environment.UserDomainName) ? Environment.UserName : String.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName),
                AvesVersion = null,
                AvesIsOnTerminalServer = SystemInformation.TerminalServerSession
            };
        }
    }
}
