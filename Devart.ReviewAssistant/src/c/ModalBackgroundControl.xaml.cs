/*
 * WPF label subclass that adds only an empty constructor.
 */
using System.Windows.Controls;

namespace c
{
  internal sealed class ModalBackgroundControl : Label
  {
    public ModalBackgroundControl()
    {
    }
  }
}
