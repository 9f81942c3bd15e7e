/*
 * Joins path pieces with forward slashes, skipping null or empty ones, and removes a path's
 * extension while keeping its directory.
 */
using System.Linq;
using System.IO;


namespace Jalvezo.Utils
{
    public class File
    {
        public static string CombinePaths(params string[] paths)
        {
            return string.Join("/", paths.Where(p => !string.IsNullOrEmpty(p)).ToArray());
        }
        public static string CutExtensionName(string path)
        {
            return CombinePaths(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
        }
    }
}
