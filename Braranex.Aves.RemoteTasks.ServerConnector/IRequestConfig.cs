using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    /// <summary>
    /// Common contract for carrier and publishing configurations: validate first, then export
    /// values as named module parameters.
    /// </summary>
    public interface IRequestConfig
    {
        bool Validate(out string errorMessage);

        TaskModuleOperationParameter[] ToModuleOperationParameters();
    }

    /// <summary>
    /// The configuration of an archiviation request.
    /// </summary>
    public interface IArchiviationConfig : IRequestConfig { }

    /// <summary>
    /// The configuration of the carrier that sends a mail.
    /// </summary>
    public interface IMailCarrierConfig : IRequestConfig { }

    /// <summary>
    /// The configuration of the carrier that sends a fax.
    /// </summary>
    public interface IFaxCarrierConfig : IRequestConfig { }

    /// <summary>
    /// The configuration of a publishing request.
    /// </summary>
    public interface IPublishConfig : IRequestConfig { }
}
