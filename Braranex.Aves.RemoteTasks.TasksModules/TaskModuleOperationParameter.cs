/*
 * Immutable string key and value, set once by the constructor and read back through the Key and
 * Value properties.
 */
using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	public class TaskModuleOperationParameter
	{
		private string _Key;
		private string _Value;

		public string Key
		{
			get { return _Key; }
		}

		public string Value
		{
			get { return _Value; }
		}

		public TaskModuleOperationParameter(String key, String value)
		{
			_Key = key;
			_Value = value;
		}

	}

}
