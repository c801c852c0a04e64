/// <summary>
/// The launcher's exit code.
/// </summary>
enum LaunchResult
{
    Success = 0,
    InvalidUri = 1,
    ReviewAssistantExitsOrCrashes = 2,
    ReviewAssistantHangs = 3,
    Cancelled = 4,
}
