/*
 * Declares an event callback that carries two integers, a total and a current count.
 */
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;

namespace Telrevex.LocalRepositoryDatabase
{
  public delegate void DatabaseEvent(int total, int current);

}
