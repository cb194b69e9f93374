/*
 * Snapshots a file on disk as an operation attachment, recording its full path, name and length
 * along with an optional tag; instances come only from the GetNew factories.
 */
using System;
using System.IO;

using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    [Serializable]
    public class TaskModuleOperationAttachment
    {
        private string _FileName;
        private string _FilePath;
        private long   _FileLength;
        private string _CustomTag;

        public string FileName { get { return _FileName; } }
        public string FilePath { get { return _FilePath; } }
        public long FileLength { get { return _FileLength; } }
        public string CustomTag { get { return _CustomTag; } }

        private TaskModuleOperationAttachment(
            string filePath, 
            string fileName, 
            long fileLength,
            string customTag)
        {
            _FilePath = filePath;
            _FileName = fileName;
            _FileLength = fileLength;
            _CustomTag = customTag;
        }

        public static TaskModuleOperationAttachment GetNew(string filePath) 
        {
            return GetNew(filePath, null); 
        }

        public static TaskModuleOperationAttachment GetNew(string filePath, string customTag)
        {
            // Returns null instead of throwing when the path is empty or no file exists there,
            // including when the path names a directory, so callers must check the result.
            if (filePath.IsEmpty()) return null;
            
            FileInfo file = new FileInfo(filePath);
            if (!file.Exists) return null;

            
            // The length is read now and is not refreshed if the file changes later.
            return new TaskModuleOperationAttachment(file.FullName, file.Name, file.Length, customTag);
        }

    }
}
