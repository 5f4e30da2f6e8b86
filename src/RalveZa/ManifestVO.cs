/*
 * Manifest data: version number, branch name and a list of typed file entries.
 */
using System.Collections.Generic;

namespace RalveZa
{
  public class ManifestVO <TFileVO>
  {
    public int version;
    public string branch;
    public List<TFileVO> files;
  }
}
