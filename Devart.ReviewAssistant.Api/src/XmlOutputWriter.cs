/*
 * Implements IOutputWriter by forwarding each call to an indented XmlWriter over a text writer,
 * with one attribute per line.
 */
using System;
using System.IO;
using System.Xml;
using Devart.Common;
using Devart.ReviewAssistant.Api.Localization;

internal sealed class XmlOutputWriter : IOutputWriter {
  private readonly XmlWriter xmlWriter;
  private readonly TextWriter textWriter;
  private XmlWriterSettings settings;

  public XmlOutputWriter(TextWriter writer) {
    textWriter = writer;
    // The settings read textWriter.Encoding, so textWriter must be assigned before this call.
    xmlWriter = XmlWriter.Create(textWriter, GetWriterSettings());
  }

  public XmlWriterSettings GetWriterSettings() {
    // Built once and cached; later calls return the same instance.
    if (settings == null) {
      settings = new XmlWriterSettings();
      settings.Indent = true;
      settings.NewLineOnAttributes = true;
      settings.Encoding = textWriter.Encoding;
    }
    return settings;
  }

  public void BeginDocument() {
    xmlWriter.WriteStartDocument();
  }

  public void BeginElement(String name) {
    xmlWriter.WriteStartElement(name);
  }

  public void WriteAttribute(String name, String value) {
    xmlWriter.WriteAttributeString(name, value);
  }

  public void EndElement() {
    xmlWriter.WriteEndElement();
  }

  public void EndDocument() {
    xmlWriter.WriteEndDocument();
    // Flush pushes buffered XML to the text writer, and the trailing newline ends the output on
    // its own line.
    xmlWriter.Flush();
    textWriter.WriteLine();
  }
}
