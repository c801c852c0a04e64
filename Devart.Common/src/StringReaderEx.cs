using System.IO;

namespace Devart.Common {
  ///<summary>
  /// Provides functions to work with loaded from disk string. Opens string via stream. 
  ///</summary>
  public class StringReaderEx : StringReader {
    /// <summary>
    /// Holds the same string the base reader consumes, so the whole text stays reachable regardless
    /// of the read position.
    /// </summary>
    private string s;

    /// <summary>
    /// Constructs via specific string
    /// </summary>
    /// <param name="s">String to open and create stream on.</param>
    public StringReaderEx(string s) : base (s) {
      this.s = s;
    }

    /// <summary>
    /// Getter to full  string.
    /// </summary>
    /// <returns>Opened string.</returns>
    public string GetString() {
      return s;
    }

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    /// <param name="disposing">If true releases all resources used by this object, in other case does nothing.</param>
    protected override void Dispose(bool disposing) {
      // Dropping the reference makes GetString return null after disposal instead of the old text.
      s = null;
      base.Dispose(disposing);
    }
  }
}
