/*
 * Drives the tasks-module management service against the Sample module deployed in the modules
 * folder next to the test binaries. A module is named by name and version. The service loads it
 * into its own AppDomain and runs an operation with configuration, parameters and attachments, and
 * the result carries a result code, output parameters and the module's log items. The tests also
 * cover the checks for availability and module files, the unloading of AppDomains on Dispose, and
 * the compatibility service that runs old-style operations. The parameters collection and the
 * e-mail address parser are tested alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.Aves.RemoteTasks.TasksModules.Entities;
using Braranex.SDK.Logging;
using Xunit;

namespace Braranex.Tests.TasksModules
{
    public class TasksModulesTests
    {
        /// <summary>
        /// The Sample module is expected here in a "Sample/1_0" folder, next to Sample.Module.dll
        /// and NOTES.txt.
        /// </summary>
        internal static readonly string ModulesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "modules");

        internal static TaskModuleOperationContext Context()
        {
            // The user "tester" given here is echoed back in the Sample module's log message.
            return new TaskModuleOperationContext(DateTime.Now, "tester", Environment.MachineName, "Tests", "1.0", "C1", "C2", Path.GetTempPath(), "");
        }

        [Fact]
        public void ExecuteModule_RunsTheOperationInItsOwnAppDomain()
        {
            using (var dir = new TempDir())
            using (var service = new TasksModulesManagementService<RemoteServerTaskModuleOperationResult>(new NullLoggingService(), ModulesDir))
            {
                var config = new TaskModuleOperationParametersCollection();
                config.SetValue("prefix", ">");
                var parameters = new TaskModuleOperationParametersCollection();
                parameters.SetValue("text", "hello");
                var attachment = TaskModuleOperationAttachment.GetNew(dir.Write("a.txt", "attached"));

                // The configuration prefix ">" and the parameter "hello" come back joined as
                // ">hello". The attachment's file content comes back as "attachment".
                var result = service.ExecuteModule(Context(), "Sample", new Version(1, 0), "ECHO", config, parameters, new[] { attachment });

                Assert.Equal(TaskModuleOperationResultCodes.OK, result.ResultCode);
                Assert.Equal(">hello", result.Parameters.GetValue("echo", null));
                Assert.Equal("attached", result.Parameters.GetValue("attachment", null));
                // The AppDomain name is made from the module name and its version, with the dot
                // replaced: Sample 1.0 gives "...-Sample-1_0".
                Assert.Equal("BRARANEX_REMOTE_OPS-Sample-1_0", result.Parameters.GetValue("domain", null));
                Assert.Equal("echo for tester", result.TaskModuleLogsItems.Single().Message);
                Assert.Equal(LogTypes.Info, result.TaskModuleLogsItems.Single().LogType);
            }
        }

        [Fact]
        public void ExecuteModule_GivesTheResultCodeOfWhatFails()
        {
            // A null logging service is accepted.
            using (var service = new TasksModulesManagementService<RemoteServerTaskModuleOperationResult>(null, ModulesDir))
            {
                var none = new TaskModuleOperationParametersCollection();
                var fail = new TaskModuleOperationParametersCollection();
                fail.SetValue("succeed", false);

                Assert.Equal(TaskModuleOperationResultCodes.ModuleNotFound, service.ExecuteModule(Context(), "Missing", new Version(1, 0), "ECHO", none, none, new TaskModuleOperationAttachment[0]).ResultCode);
                // The module exists but has no 2.0 release, which is reported the same way as a
                // missing module.
                Assert.Equal(TaskModuleOperationResultCodes.ModuleNotFound, service.ExecuteModule(Context(), "Sample", new Version(2, 0), "ECHO", none, none, new TaskModuleOperationAttachment[0]).ResultCode);
                // A blank module name is rejected as not valid rather than looked up.
                Assert.Equal(TaskModuleOperationResultCodes.ModuleNotValid, service.ExecuteModule(Context(), " ", new Version(1, 0), "ECHO", none, none, new TaskModuleOperationAttachment[0]).ResultCode);
                Assert.Equal(TaskModuleOperationResultCodes.ModuleOperationNotFound, service.ExecuteModule(Context(), "Sample", new Version(1, 0), "NOPE", none, none, new TaskModuleOperationAttachment[0]).ResultCode);
                // Setting succeed to false makes the operation fail. The result is
                // OperationAborted with a single Error log item.
                var failed = service.ExecuteModule(Context(), "Sample", new Version(1, 0), "ECHO", none, fail, new TaskModuleOperationAttachment[0]);
                Assert.Equal(TaskModuleOperationResultCodes.OperationAborted, failed.ResultCode);
                Assert.Equal(LogTypes.Error, failed.TaskModuleLogsItems.Single().LogType);
            }
        }

        [Fact]
        public void CheckModuleAvailabilityAndOpenModuleFileStream_AnswerForTheModulesFiles()
        {
            using (var service = new TasksModulesManagementService<RemoteServerTaskModuleOperationResult>(null, ModulesDir))
            {
                // The module name matches regardless of case.
                Assert.True(service.CheckModuleAvailability("sample", new Version(1, 0), false));
                Assert.True(service.CheckModuleAvailability("Sample", new Version(1, 0, 2, 0), true));
                Assert.False(service.CheckModuleAvailability("Sample", new Version(1, 0, 3, 0), true));
                Assert.False(service.CheckModuleAvailability("Sample", new Version(1, 1), false));

                using (var stream = service.OpenModuleFileStream("Sample", new Version(1, 0), "NOTES.txt", false))
                {
                    Assert.Equal("Sample module notes", new StreamReader(stream).ReadToEnd().Trim());
                }
                // A 0.0 version still resolves to a release folder that holds the module's dll.
                using (var stream = service.OpenModuleFileStream("Sample", new Version(0, 0), "Sample.Module.dll", false))
                {
                    Assert.True(stream.Length > 0);
                }
                // A file missing from the release gives null, not an exception.
                Assert.Null(service.OpenModuleFileStream("Sample", new Version(1, 0), "missing.txt", false));
            }
        }

        [Fact]
        public void CheckModuleAvailability_FindsAModuleWhoseLatestFolderHoldsTheSameVersionAsANumberedOne()
        {
            using (var dir = new TempDir())
            {
                // The same dll goes into a numbered folder and into LATEST, so two folders hold
                // version 1.0.
                foreach (var release in new[] { "1_0", "LATEST" })
                {
                    Directory.CreateDirectory(dir.Combine("Sample", release));
                    File.Copy(Path.Combine(ModulesDir, "Sample", "1_0", "Sample.Module.dll"), dir.Combine("Sample", release, "Sample.Module.dll"));
                }

                using (var service = new TasksModulesManagementService<RemoteServerTaskModuleOperationResult>(null, dir.Path))
                {
                    // Both the current service and the compatibility service must still find the
                    // module when two folders report the same version.
                    Assert.True(service.CheckModuleAvailability("Sample", new Version(1, 0), false));
                }
                using (var service = new TasksModulesManagementServiceCompatibility<ServerTaskModuleOperationResult>(null, dir.Path))
                {
                    Assert.True(service.CheckModuleAvailability("Sample", new Version(1, 0), false));
                }
            }
        }

        [Fact]
        public void Dispose_UnloadsTheAppDomainsOfTheLoadedModules()
        {
            // Not in a using block, because the test calls Dispose itself and then inspects the
            // domain.
            var service = new TasksModulesManagementService<RemoteServerTaskModuleOperationResult>(null, ModulesDir);
            Assert.True(service.TryToLoadModule("Sample", new Version(1, 0), false));
            // The loaded domain is reached through the private _loadedModules dictionary, since no
            // public member exposes it.
            var loaded = (System.Collections.IDictionary)service.GetType().GetField("_loadedModules", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            AppDomain domain = loaded.Values.Cast<ModuleInfo>().Single().ModuleAppDomain;

            service.Dispose();

            // Any member access on an unloaded AppDomain throws AppDomainUnloadedException, which
            // proves Dispose unloaded it.
            Assert.Throws<AppDomainUnloadedException>(() => domain.FriendlyName);
        }

        [Fact]
        public void Compatibility_RunsAnOldStyleModule()
        {
            using (var service = new TasksModulesManagementServiceCompatibility<ServerTaskModuleOperationResult>(null, ModulesDir))
            {
                var parameters = new TaskModuleOperationParametersCollection();
                parameters.SetValue("text", "old");

                var result = service.ExecuteModule(Context(), "Sample", new Version(1, 0), "OLD_ECHO", new TaskModuleOperationParametersCollection(), parameters, new TaskModuleOperationAttachment[0]);

                Assert.Equal(TaskModuleOperationResultCodes.OK, result.ResultCode);
                // The old-style operation returns the text, a slash, then the module's AppDomain
                // name.
                Assert.Equal("old/BRARANEX_REMOTE_OPS-Sample-1_0", result.Parameters.GetValue("echo", null));
                // The compatibility service does not find the new-style ECHO operation.
                Assert.Equal(TaskModuleOperationResultCodes.ModuleOperationNotFound,
                    service.ExecuteModule(Context(), "Sample", new Version(1, 0), "ECHO", new TaskModuleOperationParametersCollection(), parameters, new TaskModuleOperationAttachment[0]).ResultCode);
            }
        }

        [Fact]
        public void EMailAddressParse_DropsTheClosingBracketBeforeTrailingBlanks()
        {
            // The trailing blank after the closing bracket must not stop the bracket from being
            // stripped from the address.
            EMailAddress address = EMailAddress.Parse("Mario Rossi <mario@example.com> ");

            Assert.Equal("Mario Rossi", address.DisplayName);
            Assert.Equal("mario@example.com", address.Address);
        }

        [Fact]
        public void ParametersCollection_KeepsTypedValuesThroughSerializationAndCopy()
        {
            var parameters = new TaskModuleOperationParametersCollection();
            parameters.SetValue("int", 42);
            parameters.SetValue("double", 1.5);
            parameters.SetValue("flag", true);
            parameters.SetValue("text", "a \"quoted\" <value>");
            // Keys ignore case, so this replaces the "text" value above.
            parameters.SetValue("Text", "last wins");
            // A null entry in the range is skipped without an error.
            parameters.SetValuesRange(new[] { new TaskModuleOperationParameter("range", "r"), null });

            var loaded = new TaskModuleOperationParametersCollection();
            loaded.SetValue("stale", "x");
            // Loading replaces the whole contents, so the "stale" key set before the load is gone
            // afterwards.
            loaded.LoadFromSerializedValue(parameters.Serialize());

            // Numbers come back as their string forms, 42 as "42" and 1.5 as "1.5".
            Assert.Equal("42", loaded.GetValue("INT", null));
            Assert.Equal("1.5", loaded.GetValue("double", null));
            Assert.True(loaded.GetBoolValue("flag", false));
            // The text value does not parse as a bool, so the default of true is returned.
            Assert.True(loaded.GetBoolValue("text", true));
            Assert.Equal("last wins", loaded.GetValue("text", null));
            Assert.Equal("r", loaded.GetValue("range", null));
            Assert.Equal("default", loaded.GetValue("stale", "default"));
            // A serialized value with any other root element is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => loaded.LoadFromSerializedValue("<other />"));

            ITaskModuleOperationParametersCollection copy = null;
            // The copy target starts as null, and CopyTo fills it with a new collection.
            loaded.CopyTo(ref copy);
            Assert.Equal("42", copy.GetValue("int", null));
        }
    }
}
