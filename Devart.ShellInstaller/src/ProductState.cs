/*
 * Whether a product's installer is still awaited or already downloaded.
 */
namespace Devart.ShellInstaller
{
  internal enum ProductState
  {
    Waiting,
    Downloaded
  }
}
