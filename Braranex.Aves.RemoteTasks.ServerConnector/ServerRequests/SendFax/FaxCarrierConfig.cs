/*
 * Holds the settings for three fax carriers, each implementing IFaxCarrierConfig with the same two
 * steps. Validate checks the carrier's required fields and reports the first problem found.
 * ToModuleOperationParameters turns the settings into named task module parameters.
 * SendFaxRequest.Validate calls Validate first. SendFaxRequest.ToTask then picks a server
 * operation from the concrete config type and passes these parameters to the task configuration
 * through SetValuesRange. Neither method changes the object, so both can be called in any order
 * and more than once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendFax
{
    /// <summary>
    /// Defines configuration used for a fax sending process using to be validated remote task module to operate.
    /// </summary>
    public class DigitalDoxFaxCarrierConfig : IFaxCarrierConfig
    {
        #region Define Properties
        /// <summary>
        /// Gets the provider server and port name (format: &lt;server&gt;:&lt;port&gt;).
        /// </summary>
        public string Provider { get; set; }
        /// <summary>
        /// Login, Password, ChargingCenterName and DiversionNumber are required by Validate.
        /// UseCover and Resolution are plain strings sent unchanged. The last four are optional and
        /// only sent when not null.
        /// </summary>
        public string Login { get; set; }
        public string Password { get; set; }
        public string ChargingCenterName { get; set; }
        public string DiversionNumber { get; set; }
        public string UseCover { get; set; }
        public string Resolution  { get; set; }
        public string CoverTitle  { get; set; }
        public string CoverComment { get; set; }
        public string Sender { get; set; }
        public string Signature  { get; set; }
        #endregion

        #region Implements IFaxCarrierConfig

        /// <summary>
        /// Validates object's fields values.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Validate(out string errorMessage)
        {
            // The checks run in a fixed order and return at the first empty or null field, so only
            // one message comes back. For example, with Provider and Login both empty, only the
            // Provider message is reported. On success errorMessage is an empty string.
            errorMessage = String.Empty;

            if (String.IsNullOrEmpty(this.Provider))
            {
                errorMessage = "Provider configuration property cannot be empty";
                return false;
            }

            if (String.IsNullOrEmpty(this.Login))
            {
                errorMessage = "Login configuration property cannot be empty";
                return false;
            }

            if (String.IsNullOrEmpty(this.Password))
            {
                errorMessage = "Password configuration property cannot be empty";
                return false;
            }

            if (String.IsNullOrEmpty(this.ChargingCenterName))
            {
                errorMessage = "ChargingCenterName configuration property cannot be empty";
                return false;
            }

            if (String.IsNullOrEmpty(this.DiversionNumber))
            {
                errorMessage = "DiversionNumber configuration property cannot be empty";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the ensemble of characteristics as a set of registered module operation parameters.
        /// </summary>
        /// <returns></returns>
        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            // The first seven parameters are always added, even when UseCover or Resolution is
            // null, because Validate does not check those two.
            List<TaskModuleOperationParameter> lsParameters = new List<TaskModuleOperationParameter>()
            {
                new TaskModuleOperationParameter("providerName", this.Provider),
                new TaskModuleOperationParameter("login", this.Login),
                new TaskModuleOperationParameter("password", this.Password),
                new TaskModuleOperationParameter("chargingCenterName", this.ChargingCenterName),
                new TaskModuleOperationParameter("diversionNumber", this.DiversionNumber),
                new TaskModuleOperationParameter("useCover", this.UseCover),
                new TaskModuleOperationParameter("resolution", this.Resolution),
            };

            // Each optional parameter is left out only when null. An empty string is still sent as
            // a parameter.
            if (this.CoverTitle != null)
                lsParameters.Add(new TaskModuleOperationParameter("coverTitle", this.CoverTitle));

            if (this.CoverComment != null)
                lsParameters.Add(new TaskModuleOperationParameter("coverComment", this.CoverComment));

            if (this.Sender != null)
                lsParameters.Add(new TaskModuleOperationParameter("sender", this.Sender));

            if (this.Signature != null)
                lsParameters.Add(new TaskModuleOperationParameter("signature", this.Signature));

            // The array keeps insertion order: the seven fixed parameters first, then the optional
            // ones in the order checked above.
            return lsParameters.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Uses the same first five parameter names as DigitalDoxFaxCarrierConfig but has no cover
    /// settings. SendFaxRequest maps it to the SendKpnqFaxOperation operation.
    /// </summary>
    public class KpnqFaxCarrierConfig : IFaxCarrierConfig
    {
        public string Provider { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string ChargingCenterName { get; set; }
        public string DiversionNumber { get; set; }


        #region Implements IFaxCarrierConfig

        /// <summary>
        /// Validates object's fields values.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Validate(out string errorMessage)
        {
            // Only Provider, Login and Password are required here. ChargingCenterName and
            // DiversionNumber may be null or empty and are still sent by
            // ToModuleOperationParameters.
            errorMessage = String.Empty;

            if (String.IsNullOrEmpty(this.Provider))
            {
                errorMessage = "Provider configuration property cannot be empty";
                return false;
            }

            if (String.IsNullOrEmpty(this.Login))
            {
                errorMessage = "Login configuration property cannot be empty";
                return false;
            }

            if (String.IsNullOrEmpty(this.Password))
            {
                errorMessage = "Password configuration property cannot be empty";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the ensemble of characteristics as a set of registered module operation parameters.
        /// </summary>
        /// <returns></returns>
        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            // All five parameters are always sent, including any with null values.
            List<TaskModuleOperationParameter> lsParameters = new List<TaskModuleOperationParameter>()
            {
                new TaskModuleOperationParameter("providerName", this.Provider),
                new TaskModuleOperationParameter("login", this.Login),
                new TaskModuleOperationParameter("password", this.Password),
                new TaskModuleOperationParameter("chargingCenterName", this.ChargingCenterName),
                new TaskModuleOperationParameter("diversionNumber", this.DiversionNumber)
            };

            return lsParameters.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Has no Provider property. The caller number is kept as country code, area code and number in
    /// three separate strings.
    /// </summary>
    public class MyFaxFaxCarrierConfig : IFaxCarrierConfig
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string CallerNumberCountryCode { get; set; }
        public string CallerNumberAreaCode { get; set; }
        public string CallerNumberNumber { get; set; }
        public string EmailSender { get; set; }

        #region Implements IFaxCarrierConfig

        /// <summary>
        /// Validates object's fields values.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Validate(out string errorMessage)
        {
            // Returns true without checking any field, so SendFaxRequest.Validate always passes
            // this stage for this carrier, even when every property is null.
            errorMessage = String.Empty;

            return true;
        }

        /// <summary>
        /// Returns the ensemble of characteristics as a set of registered module operation parameters.
        /// </summary>
        /// <returns></returns>
        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            // All six parameters are always sent, including any with null values. Recipient
            // numbers are not built here; SendFaxRequest joins each recipient's country code
            // (without a leading plus), area code and fax number itself.
            List<TaskModuleOperationParameter> lsParameters = new List<TaskModuleOperationParameter>()
            {
                new TaskModuleOperationParameter("login", this.Login),
                new TaskModuleOperationParameter("password", this.Password),
                new TaskModuleOperationParameter("callerNumberCountryCode", this.CallerNumberCountryCode),
                new TaskModuleOperationParameter("callerNumberAreaCode", this.CallerNumberAreaCode),
                new TaskModuleOperationParameter("callerNumberNumber", this.CallerNumberNumber),
                new TaskModuleOperationParameter("emailSender", this.EmailSender)
            };

            return lsParameters.ToArray();
        }
        #endregion
    }
}
