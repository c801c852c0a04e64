/*
 * Converts an editor view line into the zero-based number of the text snapshot line holding its
 * start, so wrapped segments share one number.
 */
using System;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;

internal sealed class LineNumberHelper
{
    public static int GetLineNumber(IWpfTextView textView, ITextViewLine viewLine)
    {
        if (textView == null)
            throw new ArgumentNullException("textView");
        if (viewLine == null)
            throw new ArgumentNullException("viewLine");

        return textView.TextSnapshot.GetLineNumberFromPosition(viewLine.Start);
    }
}
