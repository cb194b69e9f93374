/*
 * Describes an attachment by file name and length in bytes.
 */
using System.Runtime.Serialization;
using System.IO;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    [DataContract()]
    public class TaskModuleAttachmentInfoDTO
    {
        [DataMember()]
        public string FileName { get; set; }
        [DataMember()]
        public long FileLength { get; set; }

        public TaskModuleAttachmentInfoDTO() { }

        public TaskModuleAttachmentInfoDTO(string fileName, long fileLength)
        {
            this.FileName = fileName;
            this.FileLength = fileLength;
        }

        /// <summary>
        /// Takes Name, which is the file name without its directory, and Length from the FileInfo;
        /// Length throws if the file does not exist, and a null argument throws as well.
        /// </summary>
        public TaskModuleAttachmentInfoDTO(FileInfo file)
        {
            this.FileName = file.Name;
            this.FileLength = file.Length;
        }


    }
}
