/*
 * Reads a fax task's result parameters back into an object whose only value is the external ID
 * reported for the fax. The constructor is private, so FromTask is the only way to get an
 * instance.
 */
using System.Collections.Generic;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendFax
{
    public class SendFaxResponse
    {

        #region Storage Fields

        string _externalId;
        #endregion

        #region Public Properties

        public string ExternalId
        {
            get
            {
                return _externalId;
            }
        }


        #endregion

        #region Constructors

        private SendFaxResponse()
        { }

        #endregion

        #region Public Methods

        public static SendFaxResponse FromTask(IDictionary<string, string> resultParameters)
        {
            var instance = new SendFaxResponse();

            // A null dictionary, or one without an externalId key, still yields an instance, with
            // ExternalId left null.
            if ((resultParameters != null)
                && resultParameters.ContainsKey("externalId"))
            {
                instance._externalId = resultParameters["externalId"];
            }

            return instance;
        }

        #endregion

    }
}
