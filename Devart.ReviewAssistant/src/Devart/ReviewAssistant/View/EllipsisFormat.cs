using System;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Where TextRenderingHelper.Compact cuts a text that does not fit.
    /// </summary>
    [Flags]
    public enum EllipsisFormat
    {
        None = 0,
        Left = 1,
        Right = 2,
        Path = 4,
        Word = 8
    }
}
