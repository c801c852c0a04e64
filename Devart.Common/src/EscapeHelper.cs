namespace Devart.Common
{
	/// <summary>
	/// Tells whether the user is holding the Escape key, to cancel a long operation.
	/// </summary>
	public static class EscapeHelper
	{
		private const int VK_ESCAPE = 0x1B;

		public static bool IsEscapePressed()
		{
			return (UnsafeNativeMethods.GetAsyncKeyState(VK_ESCAPE) & 0x8000) != 0;
		}
	}
}
