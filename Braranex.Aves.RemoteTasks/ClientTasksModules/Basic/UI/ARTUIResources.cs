using System.Drawing;
using System.IO;

namespace Braranex.Aves.RemoteTasks.ClientTasksModules.Basic.UI
{
    /// <summary>
    /// The icons of the client tasks' windows. Their art is missing: each is a blank, transparent
    /// 16x16 placeholder.
    /// </summary>
    public static class ARTUIResources
    {
        public static Icon Previous { get { return blankIcon(); } }

        public static Icon Next { get { return blankIcon(); } }

        public static Icon Stop { get { return blankIcon(); } }

        public static Icon Refresh { get { return blankIcon(); } }

        public static Icon Printer { get { return blankIcon(); } }

        /// <summary>
        /// An icon file of one 16x16, 32-bit image with every pixel transparent.
        /// </summary>
        private static Icon blankIcon()
        {
            const int size = 16, imageBytes = 40 + size * size * 4 + size * 4;
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);
            writer.Write((byte)size); writer.Write((byte)size); writer.Write((byte)0); writer.Write((byte)0);
            writer.Write((short)1); writer.Write((short)32); writer.Write(imageBytes); writer.Write(22);
            writer.Write(40); writer.Write(size); writer.Write(size * 2); writer.Write((short)1); writer.Write((short)32);
            writer.Write(new byte[imageBytes - 16]);
            stream.Position = 0;
            return new Icon(stream);
        }
    }
}
