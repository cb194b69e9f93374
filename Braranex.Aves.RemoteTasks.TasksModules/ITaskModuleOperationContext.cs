/*
 * Describes when a task request was made, who made it and from where, plus its working directory
 * and configuration; Validate reports failure text through its ref argument.
 */
using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public interface ITaskModuleOperationContext
    {
        DateTime  RequestDate { get; }
        string    FullUserName { get; }
        string    FullMachineName { get; }
        string    SourceApplicationName { get; }
        string    SourceApplicationVersion { get; }
        string    PrimaryCustomerIdentifier { get; }
        string    SecondaryCustomerIdentifier { get; }
        string    WorkingDirectoryPath { get; }
        string    Configuration { get; }

        Boolean Validate(ref string validationError);
    }
}
