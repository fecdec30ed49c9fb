/*
 * Four key type names, REG_SZ through REG_EXPAND_SZ, with values 0 to 3 in declaration order.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum KeyType
  {
    REG_SZ,
    REG_BINARY,
    REG_DWORD,
    REG_EXPAND_SZ
  }
}
