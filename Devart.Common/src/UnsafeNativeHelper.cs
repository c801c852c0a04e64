namespace Devart.Common {

  /// <summary>
  /// Provides helper methods for retrieving and changing the properties of the specified window.
  /// </summary>
  public static class  UnsafeNativeHelper {

    /// <summary>
    /// Changes information of the specified window.
    /// </summary>
    /// <param name="handle">The handle to the window and, indirectly, the class to which the window belongs.</param>
    /// <param name="nIndex">
    /// The zero-based offset to the value to be set. 
    /// Here is the valid values.
    ///  GWL_EXSTYLE Sets a new extended window style.
    ///  GWL_HINSTANCE Sets a new application instance handle.
    ///  GWL_HWNDPARENT Sets a new parent window.
    ///  GWL_ID Sets a new identifier of the window.
    ///  GWL_STYLE Sets a new window style.
    ///  GWL_USERDATA Sets the user data associated with the window. This data is intended for use by the application that created the window. Its value is initially zero.
    ///  GWL_WNDPROC Sets a new address for the window procedure.
    ///  You cannot change this attribute if the window does not belong to the same process as the calling thread.
    ///</param>
    /// <param name="dwNewLong">The replacement value.</param>
    /// <returns>If the function succeeds, the return value is the previous value of the specified offset.
    /// If the function fails, the return value is 0.</returns>
    public static System.IntPtr SetWindowLong(System.IntPtr handle, int nIndex, System.IntPtr dwNewLong) {
      // Without an encoding check the Unicode setter is always used.
      return SetWindowLong(handle, nIndex, dwNewLong, false);
    }

    /// <summary>
    /// Changes information of the specified window.
    /// </summary>
    /// <param name="handle">The handle to the window and, indirectly, the class to which the window belongs.</param>
    /// <param name="nIndex">The zero-based offset to the value to be set. GWL_WNDPROC Sets a new address for the window procedure.
    /// You cannot change this attribute if the window does not belong to the same process as the calling thread.
    ///</param>
    /// <param name="wndProc">The replacement value.</param>
    /// <returns>If the function succeeds, the return value is the previous value of the specified offset.
    /// If the function fails, the return value is 0. </returns>
    public static System.IntPtr SetWindowLong(System.IntPtr handle, int nIndex, UnsafeNativeMethods.WndProc wndProc) {
      return SetWindowLong(handle, nIndex, wndProc, false);
    }

    /// <summary>
    /// Changes information of the specified window and check encoding for it.
    /// </summary>
    /// <param name="handle">The handle to the window and, indirectly, the class to which the window belongs.</param>
    /// <param name="nIndex">
    /// The zero-based offset to the value to be set. 
    /// Here is the valid values.
    ///  GWL_EXSTYLE Sets a new extended window style.
    ///  GWL_HINSTANCE Sets a new application instance handle.
    ///  GWL_HWNDPARENT Sets a new parent window.
    ///  GWL_ID Sets a new identifier of the window.
    ///  GWL_STYLE Sets a new window style.
    ///  GWL_USERDATA Sets the user data associated with the window. This data is intended for use by the application that created the window. Its value is initially zero.
    ///  GWL_WNDPROC Sets a new address for the window procedure.
    ///  You cannot change this attribute if the window does not belong to the same process as the calling thread.
    ///</param>
    /// <param name="dwNewLong">The replacement value.</param>
    /// <param name="checkEncoding">Determines whether need an encoding check. true if the window needs an encoding check; Otherwise, false.</param>
    /// <returns>If the function succeeds, the return value is the previous value of the specified offset.
    /// If the function fails, the return value is 0.</returns>
    public static System.IntPtr SetWindowLong(System.IntPtr handle, int nIndex, System.IntPtr dwNewLong, bool checkEncoding) {
      // The ANSI variant is chosen only when checking is requested and the window is not Unicode;
      // otherwise the W variant is used.
      if (!checkEncoding || UnsafeNativeMethods.IsWindowUnicode(handle)) {
        // In a 64-bit process the value is pointer sized and must go through SetWindowLongPtr; the
        // 32-bit path truncates with ToInt32, which is lossless only because pointers are 4 bytes
        // there.
        if (System.IntPtr.Size == 8)
          return UnsafeNativeMethods.SetWindowLongPtrW(handle, nIndex, dwNewLong);
        else
          return new System.IntPtr(UnsafeNativeMethods.SetWindowLongW(handle, nIndex, dwNewLong.ToInt32()));
      } else {
        if (System.IntPtr.Size == 8)
          return UnsafeNativeMethods.SetWindowLongPtrA(handle, nIndex, dwNewLong);
        else
          return new System.IntPtr(UnsafeNativeMethods.SetWindowLongA(handle, nIndex, dwNewLong.ToInt32()));
      }
    }

    /// <summary>
    /// Changes information of the specified window and check encoding for it.
    /// </summary>
    /// <param name="handle">The handle to the window and, indirectly, the class to which the window belongs.</param>
    /// <param name="nIndex">The zero-based offset to the value to be set. GWL_WNDPROC Sets a new address for the window procedure.
    /// You cannot change this attribute if the window does not belong to the same process as the calling thread.
    ///</param>
    /// <param name="wndProc">The replacement value.</param>
    /// <param name="checkEncoding">Determines whether need an encoding check. true if the window needs an encoding check; Otherwise, false.</param>
    /// <returns>If the function succeeds, the return value is the previous value of the specified offset.
    /// If the function fails, the return value is 0. </returns>
    public static System.IntPtr SetWindowLong(System.IntPtr handle, int nIndex, UnsafeNativeMethods.WndProc wndProc, bool checkEncoding) {
      // Same dispatch as the IntPtr overload, but the delegate is handed to the native call
      // directly; the caller must keep the delegate alive for as long as the window may call it.
      if (!checkEncoding || UnsafeNativeMethods.IsWindowUnicode(handle)) {
        if (System.IntPtr.Size == 8)
          return UnsafeNativeMethods.SetWindowLongPtrW(handle, nIndex, wndProc);
        else
          return UnsafeNativeMethods.SetWindowLongW(handle, nIndex, wndProc);
      } else {
        if (System.IntPtr.Size == 8)
          return UnsafeNativeMethods.SetWindowLongPtrA(handle, nIndex, wndProc);
        else
          return UnsafeNativeMethods.SetWindowLongA(handle, nIndex, wndProc);
      }
    }

    /// <summary>
    /// Passes message information to the specified window procedure.
    /// </summary>
    /// <param name="lpPrevWndProc">The previous window procedure.</param>
    /// <param name="hWnd">The handle to the window procedure receives the message.</param>
    /// <param name="msg">The message.</param>
    /// <param name="wParam">Additional message-specific information.</param>
    /// <param name="lParam">Additional message-specific information.</param>
    /// <returns>If the function succeeds, The return value is the result of the message processing and depends on the message sent.
    /// If function failes, the return value is 0. </returns>
    public static int CallWindowProc(System.IntPtr lpPrevWndProc, System.IntPtr hWnd, int msg, System.IntPtr wParam, System.IntPtr lParam) {
      // The call variant must match the window's character set so that text-carrying messages are
      // translated consistently with how the window was created.
      if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
        return UnsafeNativeMethods.CallWindowProcW(lpPrevWndProc, hWnd, msg, wParam, lParam);
      else
        return UnsafeNativeMethods.CallWindowProcA(lpPrevWndProc, hWnd, msg, wParam, lParam);
    }

    /// <summary>
    /// Calls the default window procedure to provide default processing for any window messages that an application does not process.
    /// </summary>
    /// <param name="hWnd">The handle to the window procedure receives the message.</param>
    /// <param name="msg">The message.</param>
    /// <param name="wParam">Additional message-specific information.</param>
    /// <param name="lParam">Additional message-specific information.</param>
    /// <returns>The return value is the result of the message processing and depends on the message.</returns>
    public static int DefWindowProc(System.IntPtr hWnd, int msg, System.IntPtr wParam, System.IntPtr lParam) {
      // Default processing uses the same Unicode or ANSI choice as CallWindowProc for the same
      // reason.
      if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
        return UnsafeNativeMethods.DefWindowProcW(hWnd, msg, wParam, lParam);
      else
        return UnsafeNativeMethods.DefWindowProcA(hWnd, msg, wParam, lParam);
    }
  }
}
