/*
 * Comparison action that is always enabled and, once the base class accepts an existing file,
 * marks comparison as always used.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

internal sealed class AlwaysCompareAction : ComparisonActionBase
{
  protected override bool IsComparisonEnabled()
  {
    return true;
  }
  
  protected override bool ValueChangedToExistFile(OperationInfo info)
  {
    if (!base.ValueChangedToExistFile(info))
      return false;
    info.ComparisonUsage = ComparisonUsage.Always;
    return true;
  }    
}
