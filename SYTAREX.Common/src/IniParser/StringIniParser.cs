/*
 * Converts INI text held in a string to IniData and back by wrapping it in an in-memory stream and
 * handing that to the stream-based ReadData and WriteData. Parsing feeds the string's UTF-8 bytes
 * through a read-only MemoryStream. Writing gathers the writer's output in a MemoryStream and
 * decodes it as UTF-8, which matches the StreamWriter's default encoding.
 */
using System.IO;
using System.Text;

namespace IniParser
{
    /// <summary>
    ///   Class for reading and writing Ini files.
    /// </summary>
    public class StringIniParser : StreamIniDataParser
    {
        public IniData ParseString(string dataStr)
        {
            // Strict reading is the default.
            return ParseString(dataStr, false);
        }

        public IniData ParseString(string dataStr, bool relaxedIniRead)
        {
            using (var iniStream = new MemoryStream(Encoding.UTF8.GetBytes(dataStr), false))
            {
                using (var iniStreamReader = new StreamReader(iniStream))
                {
                    return ReadData(iniStreamReader, relaxedIniRead);
                }
            }
        }

        public string WriteString(IniData iniData)
        {
            using (var iniStream = new MemoryStream())
            {
                using (var iniStreamWriter = new StreamWriter(iniStream))
                {
                    WriteData(iniStreamWriter, iniData);

                    // The writer buffers characters, so without this flush ToArray would miss some
                    // or all of the written text.
                    iniStreamWriter.Flush();

                    var iniStr = Encoding.UTF8.GetString(iniStream.ToArray());

                    iniStream.Close();
                    iniStreamWriter.Close();

                    return iniStr;
                }
            }
        }
    }
}
