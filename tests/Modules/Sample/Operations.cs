/*
 * Two sample task-module operations for the module tests. EchoOperation returns its configured
 * prefix joined to the text parameter, the content of its first attachment and the name of the
 * AppDomain it ran in, and takes a failure path when asked; OldEchoOperation, on the older base
 * class, returns only the text and domain name. The domain name lets tests see in which AppDomain
 * the module was loaded.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Sample.Module
{
    /// <summary>Echoes its configuration, parameters and first attachment back, with the AppDomain it ran in.</summary>
    [TaskModuleOperation("ECHO", false)]
    public class EchoOperation : RemoteTaskModuleOperation<RemoteServerTaskModuleOperationResult>
    {
        public override RemoteServerTaskModuleOperationResult Execute(ITaskModuleOperationContext context, ITaskModuleOperationParametersCollection config,
            ITaskModuleOperationParametersCollection parameters, TaskModuleOperationAttachment[] attachments)
        {
            // succeed defaults to true, so only an explicit false takes the failure path, which
            // logs an error and returns OperationAborted with the logs.
            if (!parameters.GetBoolValue("succeed", true))
            {
                AppendErrorLog("asked to fail");
                return new RemoteServerTaskModuleOperationResult(GetLogs(), TaskModuleOperationResultCodes.OperationAborted, "asked to fail");
            }

            // Logged before GetLogs is called for the result, so the line is part of the returned
            // logs.
            AppendInfoLog("echo for " + context.FullUserName);
            var result = new RemoteServerTaskModuleOperationResult(GetLogs(), TaskModuleOperationResultCodes.OK, null);
            result.Parameters = new TaskModuleOperationParametersCollection();
            // A missing prefix or text counts as empty; prefix a: and text b give echo a:b.
            result.Parameters.SetValue("echo", config.GetValue("prefix", "") + parameters.GetValue("text", ""));
            // Only the first attachment is read; with none, attachment is an empty string.
            result.Parameters.SetValue("attachment", attachments.Length == 0 ? "" : File.ReadAllText(attachments[0].FilePath));
            result.Parameters.SetValue("domain", AppDomain.CurrentDomain.FriendlyName);
            return result;
        }
    }

    /// <summary>An old-style operation, for TasksModulesManagementServiceCompatibility.</summary>
    [TaskModuleOperation("OLD_ECHO", false)]
    public class OldEchoOperation : TaskModuleOperation<ServerTaskModuleOperationResult>
    {
        public override ServerTaskModuleOperationResult Execute(ITaskModuleOperationContext context, ITaskModuleOperationParametersCollection config,
            ITaskModuleOperationParametersCollection parameters, TaskModuleOperationAttachment[] attachments)
        {
            var result = new ServerTaskModuleOperationResult(TaskModuleOperationResultCodes.OK, null);
            result.Parameters = new TaskModuleOperationParametersCollection();
            // The echo is the text, a slash and the domain name, so text hi gives hi/ followed by
            // the domain.
            result.Parameters.SetValue("echo", parameters.GetValue("text", "") + "/" + AppDomain.CurrentDomain.FriendlyName);
            return result;
        }
    }
}
