using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.ShellInstaller
{
  internal static class Program
  {
    // Arguments: a download link and an installer path for each product.
    [STAThread]
    private static int Main(string[] args)
    {
      var products = new List<Product>();
      for (int i = 0; i + 1 < args.Length; i += 2)
        products.Add(new Product { DownloadLink = args[i], InstallerPath = args[i + 1] });

      var form = new DownloadForm(products);
      Application.Run(form);
      return (int)form.Result;
    }
  }
}
