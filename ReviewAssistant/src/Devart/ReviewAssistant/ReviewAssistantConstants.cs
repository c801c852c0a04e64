namespace Devart.ReviewAssistant
{
  internal static class ReviewAssistantConstants
  {
    /// <summary>
    /// Editor factory of the maker's diff tool (Code Compare), whose frames host compared
    /// documents. The diff tool is not part of this code: this id stands in for the one its
    /// integration registers, so no frame counts as a Code Compare frame until it is filled in.
    /// </summary>
    public const string CodeCompareEditorFactoryGuid = "{8c1b3f3e-5e53-4d0b-9f07-1f0c4a7d2e61}";
  }
}
