using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GarraTix.Models
{
    /// <summary>
    /// Métodos para procurar e corrigir arquivos xml corrompidos
    /// Esta classe realiza a localização do arquivos *.xml e, quando encontrar,
    /// corrige os caracteres '&' ou '@' (e outros) encontrados nas tags
    /// <remarks>Return true or false at IsXmlOk event</remarks>
    /// </summary>
    internal static class Fix_Corrupted_XML
    {
        #region Global variables 
        /// <summary>
        /// Shared static state: errorCounter is never reset here, so after one repair pass later
        /// calls on any file stop retrying.
        /// </summary>
        internal static int errorCounter = 0;
        internal static bool hasError = false;
        #endregion

        /// <summary>
        /// Repairs the file in place at the line and column the XmlException reports, then
        /// re-checks once; returns true only if the last parse finished without error.
        /// </summary>
        internal static bool IsXmlOk(string file)
        {
            string myFolder = Path.GetDirectoryName(file);
            string filename = file;
            // The backup name is fixed, so every file in a folder shares one backup path, and an
            // existing backup is not overwritten.
            string copyFilename = Path.Combine(myFolder, "TASKDATA - Copy.xml");

            // Lines are read before parsing so the reported line number can index this array;
            // Encoding.Default keeps the rewrite in the same code page.
            string[] arrXml = File.ReadAllLines(filename, System.Text.Encoding.Default);

            XmlTextReader reader = null;
            try
            {
                //Lê o xml para identificar se ele tem erro (dado inválido)
                reader = new XmlTextReader(file);
                // Null resolver keeps parsing from fetching external entities or DTDs.
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                while (reader.Read())
                {
                    //Essa é a linha que "detecta" erros de arquivos CORROMPIDOS
                    //Um string corrompida gera erro ao fazer a leitura por essa linha
                    if (reader.CanResolveEntity == false)
                        return false;
                }

                hasError = false;
            }
            catch (XmlException ex)
            {
                hasError = true;
                errorCounter++;

                //Pega a linha e a coluna do erro
                int lineToFix = ex.LineNumber - 1;
                // XmlException positions are 1-based; both become 0-based, e.g. line 5 column 12
                // gives index 4 and char 11.
                int charToFix = ex.LinePosition - 1;

                #region Correcao 3 - Formatos TASKDATA e Field (todas as combinacoes de caracteres)
                //Pega a linha e corrige a partir do caractere
                string str = arrXml[lineToFix];
                string str2 = "";
                if (!ex.Message.Contains("'@'"))
                {
                    // Drops the character one before charToFix, e.g. charToFix 11 keeps chars 0-9
                    // and 11 onward, removing index 10. A charToFix of 0 makes the length negative
                    // and throws.
                    str2 = str.Substring(0, charToFix - 1) + str.Substring(charToFix);
                }
                else
                {
                    // For an '@' error every '@' on the line becomes 'A', not just the one
                    // reported.
                    str2 = str.Replace("@", "A");
                }
                //Armazena o valor corrigido no array do arquivo XML original
                arrXml[lineToFix] = str2;

                //Copia o arquivo original antes de corrigi-lo
                if (!File.Exists(copyFilename))
                {
                    File.Copy(filename, copyFilename, true);
                }

                #endregion
            }
            catch (Exception EX)
            {
                hasError = true;
                errorCounter++;
                // Non-XML failures set hasError, so finally still rewrites the file with the
                // unchanged lines.
                return false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();

                //Salva a correcao e chama novamente o método para verificar se o arquivo tem mais alguma linha errada
                if (hasError)
                {
                    // The corrected lines are written before the backup is deleted; once the write
                    // succeeds, no copy remains.
                    File.WriteAllLines(filename, arrXml, System.Text.Encoding.Default);
                    if (File.Exists(copyFilename))
                    {
                        File.Delete(copyFilename);
                    }

                    // Allows at most one recursive retry in total; its result is discarded and
                    // only the shared hasError decides the return below.
                    if(errorCounter <=1)
                        IsXmlOk(filename);
                }
            }

            reader = null;
            arrXml = null;

            if (!hasError)
                return true;
            
            return false;
        }

    }

    /// <summary>
    /// Métodos para procurar e corrigir arquivos xml corrompidos
    /// Esta classe realiza a localização do arquivos *.fdl e, quando encontrar,
    /// realiza a remoção da pasta e seus arquivos.
    /// </summary>
    internal static class JD_Fix_Corrupted_GS3
    {
        #region GS3 John Deere

        /// <summary>
        /// Busca na pasta selecionada pelo usuário arquivos fdl corrompidos
        /// </summary>
        /// <param name="selectedFolder">Previamente a pasta de busca, informada pelo usuário</param>
        /// <returns>Returna uma lista de arquivos corrompidos</returns>
        internal static List<string> SearchCorruptedFdlFiles(string selectedFolder)
        {
            //Recebe uma lista de arquivos corrompidos
            var _listOfCorruptedFiles = new List<string>();
            //Busca todas as pastas contendo "Documentation" que exista em qualquer pasta e subpastas
            foreach (string DirPath in Directory.GetDirectories(selectedFolder, "Documentation", SearchOption.AllDirectories))
            {
                //Busca as pastas filhas de "Documentation"
                foreach (string ChildDirPath in Directory.GetDirectories(DirPath))
                {
                    //Trata as pastas com arquivos "*.fdl"
                    foreach (string FilePath in Directory.GetFiles(ChildDirPath, "*.fdl"))
                    {
                        //Se o arquivo estiver corrompido (com problemas, adiciona em uma lista)
                        if (IsXmlOk(FilePath) == false)
                        {
                            // Any read failure counts as corrupted, including I/O errors such as a
                            // locked file.
                            _listOfCorruptedFiles.Add(FilePath);
                        }
                    }
                }
            }

            //Retorna a lista de arquivos com problemas
            return _listOfCorruptedFiles;

        }


        /// <summary>
        /// Verifica se o arquivo xml pode ser lido sem erros
        /// </summary>
        /// <param name="file"></param>
        /// <returns>Retorna false caso o arquivo esteja corrompido</returns>
        internal static bool IsXmlOk(string file)
        {
            XmlTextReader reader = null;
            try
            {
                //Lê o xml para identificar se ele tem erro (dado inválido)
                reader = new XmlTextReader(file);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // Reading with no fix-up: used only to decide whether a file is listed for
                // deletion.
                while (reader.Read())
                {
                    //Essa é a linha que "detecta" erros de arquivos CORROMPIDOS
                    //Um string corrompida gera erro ao fazer a leitura por essa linha
                    if (reader.CanResolveEntity == false)
                        return false;
                }
            }
            catch (XmlException)
            {
                //Retorna falso caso ocorra um erro
                return false;
            }
            catch (Exception)
            {
                //Retorna falso caso ocorra um erro
                return false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();

            }

            return true;
        }

        /// <summary>
        /// Deleta as pastas dos arquivos corrompidos
        /// </summary>
        /// <param name="LFiles">Passar uma lista com todos os arquivos corrompidos</param>
        internal static void DeleteFoldersWithFiles(List<string> LFiles)
        {
            foreach (var file in LFiles)
            {
                FileInfo filename = new FileInfo(file);

                DirectoryInfo directory = filename.Directory;
                if (directory.Exists)
                {
                    // Deletes the whole folder holding the file, with all its contents; several
                    // files from one folder are handled by the Exists check.
                    directory.Delete(true);
                }
            }


        }


        #endregion

    }
}
