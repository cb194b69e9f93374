/*
 * Declares a keyed value store: typed setters write to it, reads return strings or booleans with a
 * given default, and Serialize and LoadFromSerializedValue turn it into text and back.
 */
using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    /// <summary>
    /// Named values handed to a module operation as its configuration or parameters.
    /// </summary>
    public interface ITaskModuleOperationParametersCollection
    {
        void SetValue(String key, int value);

        void SetValue(String key, long value);

        void SetValue(String key, bool value);

        void SetValue(String key, decimal value);

        void SetValue(String key, double value);

        void SetValue(string key, string value);

        void SetValuesRange(TaskModuleOperationParameter[] parameters);

        string GetValue(string key, string defaultValue);

        bool GetBoolValue(string key, bool defaultValue);

        String Serialize();

        void LoadFromSerializedValue(String serializedValue);

        /// <summary>
        /// The target is passed by ref, so an implementation may replace the caller's reference
        /// instead of filling the given collection.
        /// </summary>
        void CopyTo(ref ITaskModuleOperationParametersCollection collection);
    }
}
