/*
 * Declares JSON output either as a returned string or as data written to a given stream.
 */
using System.IO;

namespace MultiProjectionAutoAlignment.Utilities
{
    public interface IJsonSerializable
    {
        string ToJson(bool format);
        void ToJson(Stream stream, bool format);
    }
}
