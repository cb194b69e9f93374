/*
 * Log severities and operation result codes; every failure is negative, with module lookup and
 * argument failures in the -1100 range and abort at -1204.
 */
namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public enum TaskModuleLogsTypes
    {
        Error = -4,
        Alert = -3,
        Info = -2,
        Debug = -1
    }
    
    public enum TaskModuleOperationResultCodes
    {
        OK = 0,

        UnknownError = -1,
        DataNotFound = -2,
        Exception = -3,

        ModuleNotValid = -1101,
        ModuleNotFound = -1102,
        ModuleOperationNotFound = -1103,
        ModuleArgumentsNotValid = -1104,

        OperationAborted = -1204,
    }
}
