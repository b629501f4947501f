// Stand-in for the Windows shell's scripting library IWshRuntimeLibrary (COM, not in this project):
// a shortcut opened from its .lnk file gives the path it points to.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; }
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }
    }

    public class WshShellClass : WshShell
    {
    }

    class Shortcut : IWshShortcut
    {
        readonly string m_path;

        public Shortcut(string path) { m_path = path; }

        /// <summary>The local path in the link's LinkInfo; empty when the file has none.</summary>
        public string TargetPath
        {
            get
            {
                if (!File.Exists(m_path))
                    return "";
                using (BinaryReader reader = new BinaryReader(File.OpenRead(m_path)))
                {
                    Stream stream = reader.BaseStream;
                    stream.Seek(0x14, SeekOrigin.Begin);
                    uint linkFlags = reader.ReadUInt32();
                    stream.Seek(0x4C, SeekOrigin.Begin);
                    if ((linkFlags & 1) != 0)
                        stream.Seek(reader.ReadUInt16(), SeekOrigin.Current);
                    if ((linkFlags & 2) == 0)
                        return "";
                    long linkInfo = stream.Position;
                    reader.ReadUInt64();
                    uint infoFlags = reader.ReadUInt32();
                    reader.ReadUInt32();
                    uint localBasePath = reader.ReadUInt32();
                    if ((infoFlags & 1) == 0)
                        return "";
                    stream.Seek(linkInfo + localBasePath, SeekOrigin.Begin);
                    StringBuilder path = new StringBuilder();
                    for (int b = reader.ReadByte(); b != 0; b = reader.ReadByte())
                        path.Append((char)b);
                    return path.ToString();
                }
            }
        }
    }
}
