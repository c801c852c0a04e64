/*
 * Comparison action that is always enabled and, once the base class accepts an existing file,
 * clears the base file key and marks comparison as never used.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

internal sealed class NeverCompareAction : ComparisonActionBase
{
  protected override bool IsComparisonEnabled()
  {
    return true;
  }

  protected override string GetNotFoundMessage()
  {
    return Strings.FileCanBeRemovedNowOrEarly;
  }
  
  protected override bool ValueChangedToExistFile(OperationInfo info)
  {
    if (!base.ValueChangedToExistFile(info))
      return false;

    info.BaseFileKey = null;
    info.ComparisonUsage = ComparisonUsage.Never;
    return true;
  }
}
