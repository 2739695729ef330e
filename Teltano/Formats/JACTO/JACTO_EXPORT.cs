/*
 * Writes one field as shapefiles into a Client\Farm\Field subfolder of the destination, with
 * invalid filename characters removed from each name. A failure is stored in _exception and
 * reported as false.
 */
using System;
using System.IO;
using Teltano.FieldData;

namespace Teltano.JACTO
{
    /// <summary>
    /// Talhão em shapefiles na pasta CLIENTE\FAZENDA\TALHAO
    /// </summary>
    public class JACTO_EXPORT
    {
        public Exception _exception;
        private readonly string _folder;

        public JACTO_EXPORT(string secret, string folder)
        {
            _folder = folder;
        }

        public bool ExportJACTO(Field field)
        {
            try
            {
                string folder = Path.Combine(_folder, IO.IO.RemoveInvalidFilenameChars(field.ClientName), IO.IO.RemoveInvalidFilenameChars(field.FarmName), IO.IO.RemoveInvalidFilenameChars(field.FieldName));
                // Passing false merges all adaptive groups into a single LineFeature file.
                FieldShapefiles.Write(field, folder, false);
                return true;
            }
            catch (Exception ex)
            {
                _exception = ex;
                return false;
            }
        }
    }
}
