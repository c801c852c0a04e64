using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using System.Windows.Data;
using Devart.ReviewAssistant.Models;
using Microsoft.VisualStudio;
using Devart.ReviewAssistant.VersionControl;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant.View
{
    public sealed class CommentStatusToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = CommentStatusWithDefect.Open;
            // Accepts either the bare enum or its description wrapper; any other value falls back
            // to the normal-comment icon.
            if(value is CommentStatusWithDefect)
                status = (CommentStatusWithDefect)value;
            else if(value is EnumDescription<CommentStatusWithDefect>)
                status = ((EnumDescription<CommentStatusWithDefect>)value).Value;

            switch(status)
            {
                case CommentStatusWithDefect.Fixed | CommentStatusWithDefect.HasDefect:
                    return Images.CommentBugFixedKey;
                case CommentStatusWithDefect.Closed | CommentStatusWithDefect.HasDefect:
                    return Images.CommentBugClosedKey;
                case CommentStatusWithDefect.Open | CommentStatusWithDefect.HasDefect:
                    return Images.CommentBugKey;
                case CommentStatusWithDefect.Fixed:
                    return Images.CommentNormalFixedKey;
                case CommentStatusWithDefect.Closed:
                    return Images.CommentNormalClosedKey;
                default:
                    // Open and any status not listed share the plain comment icon.
                    return Images.CommentNormalKey;
            }
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter; writing back is not supported.
            throw new NotImplementedException();
        }
    }
}
