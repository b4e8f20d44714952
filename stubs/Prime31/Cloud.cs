// Stand-in for the Google Play Games servers: JSON and data files in the folder named by PGS_CLOUD_DIR (default ./cloud).
using System;
using System.IO;
using System.Text.Json;

namespace Prime31
{
    internal static class Cloud
    {
        static string dir;
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string Dir
        {
            get
            {
                if (dir == null)
                {
                    dir = Environment.GetEnvironmentVariable("PGS_CLOUD_DIR");
                    if (string.IsNullOrEmpty(dir))
                        dir = Path.Combine(Directory.GetCurrentDirectory(), "cloud");
                }
                return dir;
            }
        }

        public static string PathOf(string file)
        {
            return Path.Combine(Dir, file);
        }

        public static T Read<T>(string file) where T : new()
        {
            string path = PathOf(file);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), options) : new T();
        }

        public static void Write<T>(string file, T value)
        {
            string path = PathOf(file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(value, options));
        }
    }
}
