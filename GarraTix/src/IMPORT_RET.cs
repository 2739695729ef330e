/*
 * Result holder: the featuresets gathered plus an integer return code.
 */
using System.Collections.Generic;
using Teltano.GeoAPI;

namespace GarraTix
{
  public class IMPORT_RET
  {
    public List<Featureset> Featuresets = new List<Featureset>();
    public int RETURN = 0;
  }
}
