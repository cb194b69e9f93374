/*
 * Carries only the major and minor parts of a version and converts to and from System.Version.
 */
using System;
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    [DataContract()]
    public class TaskModuleCompactVersionDTO 
    {
        [DataMember()]
        public int Major { get;set; }
        [DataMember()]
        public int Minor { get; set; }


        /// <summary>
        /// Builds a two-part Version; a negative part makes the Version constructor throw.
        /// </summary>
        public Version ToSystemVersion()
        {
            return new Version(this.Major, this.Minor);
        }
        public TaskModuleCompactVersionDTO() { }

        public TaskModuleCompactVersionDTO(int major, int minor) 
        {
            this.Major = major;
            this.Minor = minor;
        }

        public TaskModuleCompactVersionDTO(Version value) 
        {
            this.Major = value.Major;
            this.Minor = value.Minor;
        }

        /// <summary>
        /// Formats as major.minor; for example, 3 and 0 give "3.0".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}", this.Major.ToString(), this.Minor.ToString());
        }
    }
}
