/*
 * Zip helpers over System.IO.Compression: extract an archive into the temp folder, build an
 * archive from loose files, and turn downloaded zip bytes into the path of their first shapefile.
 * That last step feeds the helper that moves the shapefile and its sibling files into client,
 * farm, field folders under a new name and then deletes the folder they came from.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Teltano.IO
{
    public static class ZIP
    {
        /// <summary>
        /// Descompacta em %TEMP%\subfolder\nome-do-zip (limpa antes quando clean) e devolve a pasta
        /// </summary>
        public static string Unzip(string zipFile, bool clean, string subfolder)
        {
            string dir = Path.Combine(Path.GetTempPath(), subfolder, Path.GetFileNameWithoutExtension(zipFile));
            // Without clean, extracting over a folder left by an earlier call fails on the first
            // entry that already exists, because ExtractToDirectory does not overwrite.
            if (clean && Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            ZipFile.ExtractToDirectory(zipFile, dir);
            return dir;
        }
            /// <summary>
        /// Cria o zip (substitui um existente) com os arquivos dados, pelo nome, na raiz
        /// </summary>
        public static void CreateZipFile(string zipFile, string[] files)
        {
            // ZipArchiveMode.Create needs a new file, so an existing zip is removed first.
            if (File.Exists(zipFile)) File.Delete(zipFile);
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
                foreach (string file in files)
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
        }

        /// <summary>
        /// Grava o zip recebido numa pasta temporária nova, descompacta e devolve o primeiro shapefile dele
        /// </summary>
        public static (bool, string) Save_zip_bytes_and_unzip(byte[] bytes)
        {
            // A random folder per call keeps separate downloads from mixing.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string zipFile = Path.Combine(dir, "download.zip");
            File.WriteAllBytes(zipFile, bytes);
            // Bytes that are not a valid zip give (false, null). The temporary zip is deleted
            // either way, and the extracted folder stays.
            try { ZipFile.ExtractToDirectory(zipFile, dir); }
            catch (InvalidDataException) { return (false, null); }
            finally { File.Delete(zipFile); }
            // Paths are sorted so the pick is repeatable when the archive holds several
            // shapefiles; none at all gives (false, null).
            string shp = Directory.GetFiles(dir, "*.shp", SearchOption.AllDirectories).OrderBy(x => x).FirstOrDefault();
            return (shp != null, shp);
        }

        /// <summary>
        /// Como Save_zip_bytes_and_unzip, mas o shapefile fica em pasta\cliente\fazenda\talhão com o nome dado
        /// </summary>
        public static (bool, string) Save_zip_bytes_unzip_and_move_contents_to_folder(byte[] bytes, string folder, string client, string farm, string field, string name)
        {
            (bool ok, string shp) = Save_zip_bytes_and_unzip(bytes);
            if (!ok) return (false, null);
            string dest = Path.Combine(folder, IO.RemoveInvalidFilenameChars(client), IO.RemoveInvalidFilenameChars(farm), IO.RemoveInvalidFilenameChars(field));
            Directory.CreateDirectory(dest);
            string baseName = Path.GetFileNameWithoutExtension(shp), target = null;
            // Every file that shares the shapefile's base name (.shp, .dbf, .shx and the rest) is
            // renamed to name plus its own extension, replacing any file already there. target
            // ends as the moved .shp.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(shp), baseName + ".*"))
            {
                string moved = Path.Combine(dest, IO.RemoveInvalidFilenameChars(name) + Path.GetExtension(file));
                if (File.Exists(moved)) File.Delete(moved);
                File.Move(file, moved);
                if (string.Equals(Path.GetExtension(file), ".shp", System.StringComparison.OrdinalIgnoreCase)) target = moved;
            }
            // Deletes the folder that held the shapefile, which is the random temp folder only
            // when the .shp sat at the archive root.
            IO.DeleteFolderRecursively2(Path.GetDirectoryName(shp), true);
            return (true, target);
        }
    }
}
