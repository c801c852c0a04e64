/*
 * Renders marked-up text into a TextBlock's inlines. TextHelper.GetCharStyles gives one style per
 * character, characters styled None are dropped, and each run of equal styles becomes one inline:
 * bold, italic, both, a hyperlink or plain. Clicking a link opens a web URI through the shell and
 * routes review-scheme URIs to the app's handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Navigation;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using System.Diagnostics;
using Devart.ReviewAssistant.View;
using Devart.ReviewAssistant.Resources;

internal static class FormattedTextRenderer
{
  public static void ApplyFormattedText(TextBlock textBox, string text)
  {
    textBox.Inlines.Clear();
    if (string.IsNullOrEmpty(text))
      return;
    List<FormattedTextStyles> styles = TextHelper.GetCharStyles(text);
    List<char> chars = new List<char>(text.ToCharArray());
    // Walking backwards keeps unvisited indices valid during removal; both lists drop the same
    // positions, so they stay aligned.
    for (int i = chars.Count - 1; i >= 0; i--)
    {
      if (styles[i] == FormattedTextStyles.None)
      {
        styles.RemoveAt(i);
        chars.RemoveAt(i);
      }
    }
    text = new string(chars.ToArray());
    if (styles.Count > 0)
    {

      FormattedTextStyles justStyle = styles[0];
      int startIndex = 0;

      // The loop runs one position past the end and treats it as None, so the last run is flushed.
      // Example: styles Bold, Bold, Italic give a bold run of two characters, then an italic run
      // of one.
      for (int i = 1; i < styles.Count + 1; i++)
      {
        var curStyle = i < styles.Count ? styles[i] : FormattedTextStyles.None;
        if (curStyle != justStyle)
        {
          Run run = new Run(text.Substring(startIndex, i - startIndex));
          switch (justStyle)
          {
            case FormattedTextStyles.Hyperlink:
              // If the run text is not a valid absolute URI, the Uri constructor throws and the
              // text is added as a plain run instead.
              try
              {
                var hlink = new Hyperlink(run);
                hlink.NavigateUri = new Uri(run.Text);
                hlink.RequestNavigate += HyperLinkNavigate;
                textBox.Inlines.Add(hlink);
              }
              catch
              {
                textBox.Inlines.Add(run);
              }
              break;
            case FormattedTextStyles.Bold:
              textBox.Inlines.Add(new Bold(run));
              break;
            case FormattedTextStyles.Italic:
              textBox.Inlines.Add(new Italic(run));
              break;
            case FormattedTextStyles.Bold | FormattedTextStyles.Italic:
              textBox.Inlines.Add(new Bold(new Italic(run)));
              break;
            default:
              textBox.Inlines.Add(run);
              break;
          }
          startIndex = i;
          justStyle = curStyle;
        }
      }
    }
  }

  private static void HyperLinkNavigate(object sender, RequestNavigateEventArgs e)
  {
    bool isWeb = false;
    try
    {
      isWeb = e.Uri.Scheme != "review";
      if (isWeb)
      {
        Process.Start(e.Uri.ToString());
      }
      else
      {
        ReviewUriParser.Register();
        ReviewUriHandler.NavigateToUri(e.Uri);
      }
    }
    catch (Exception ex)
    {
      if (isWeb)
        MessageWindow.Show(Strings.LinkCanNotBeRecognized, MessageIconType.Warning, ex.Message);
      else
        GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex, Strings.OperateWithItemErrorMessageFormat);
    }
  }
}
