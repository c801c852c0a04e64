/*
 * Sends one message through the system mail client's MAPISendMail entry point. Send copies a
 * recipient and an optional attachment into unmanaged memory, links those blocks from a
 * MESSAGE_TYPE passed by reference, and frees them after the call. Any nonzero result or exception
 * from the native call comes back as false rather than being thrown.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Devart.Common {

  /// <summary>
  /// Static wrapper around the MAPISendMail entry point of the system mail client, with the RECIPIENT,
  /// MESSAGE_TYPE and FILE_TYPE layouts it marshals.
  /// </summary>
  public static class SendMail
  {
    /// <summary>
    /// Sends a message
    /// </summary>
    /// <param name="mailToAddr">Recipient's email</param>
    /// <param name="mailToName">Recipient's name</param>
    /// <param name="mailSubject">Message subject</param>
    /// <param name="mailText">Message text</param>
    /// <param name="mailAttachment">Attachment file</param>
    /// <param name="windowHandle">Handle of the parent window</param>
    /// <returns>true if message sent successfully; false otherwise</returns>
    public static bool Send(string mailToAddr, string mailToName, string mailSubject, string mailText, string mailAttachment, IntPtr windowHandle) {
      RECIPIENT strRecipient = new RECIPIENT();
      strRecipient.ulReserved = 0;
      strRecipient.ulRecipClass = 1;
      strRecipient.lpszAddress = mailToAddr;
      strRecipient.lpszName = mailToName;

      IntPtr ptrFile = IntPtr.Zero;
      // The recipient block is allocated even when mailToAddr is null; it is then simply not
      // linked into the message, but it is still freed after the call.
      IntPtr ptrRec = Marshal.AllocHGlobal(Marshal.SizeOf(strRecipient));
      Marshal.StructureToPtr(strRecipient, ptrRec, false);

      MESSAGE_TYPE strMessage = new MESSAGE_TYPE();
      strMessage.lpszSubject = mailSubject;
      strMessage.lpszNoteText = mailText;

      // With a null address, ulRecipCount stays 0 and lpRecips stays IntPtr.Zero, so the message
      // goes out with no recipients set.
      if (mailToAddr != null) {
        strMessage.lpRecips = ptrRec;
        strMessage.ulRecipCount = 1;
      }

      if (mailAttachment != null) {
        FILE_TYPE strFileInfo = new FILE_TYPE();
        // Casting -1 unchecked sets every bit, giving 4294967295 rather than an overflow error.
        strFileInfo.nPosition = unchecked((uint)-1);
        strFileInfo.lpszTitle = mailAttachment;
        ptrFile = Marshal.AllocHGlobal(Marshal.SizeOf(strFileInfo));
        Marshal.StructureToPtr(strFileInfo, ptrFile, false);
        strMessage.nFileCount = 1;
        strMessage.ptrFiles = ptrFile;
      }

      // Starting at -1 means an exception from the native call leaves the result nonzero, so Send
      // returns false.
      int nError = -1;
      //Send message
      try {
        nError = MAPISendMail(IntPtr.Zero, windowHandle, ref strMessage, 8, 0);
      } catch (Exception ex) {
        Trace.WriteLine(ex.Message);
      }

      // The blocks are freed only after MAPISendMail returns, because the message points into them
      // during the call; ptrFile is freed only when it was allocated.
      Marshal.FreeHGlobal(ptrRec);
      if (mailAttachment != null)
        Marshal.FreeHGlobal(ptrFile);

      return (nError == 0);
    }
    #region Send

    [DllImport("MAPI32.DLL")]
    private static extern int MAPISendMail(
      IntPtr sess,
      IntPtr hwnd,
      ref MESSAGE_TYPE message,
      uint flg,
      uint rsv);


    #endregion

    /// <summary>
    /// The fields are marshalled in declaration order, with each string passed as an ANSI pointer,
    /// so reordering any of them changes what the native call reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private struct RECIPIENT {
      public uint ulReserved;
      public uint ulRecipClass;
      public string lpszName;
      public string lpszAddress;
      public uint ulEIDSize;
      public IntPtr lpEntryID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private struct MESSAGE_TYPE {
      public uint ulReserved;
      public string lpszSubject;
      public string lpszNoteText;
      public string lpszMessageType;
      public string lpszDateReceived;
      public string lpszConversationID;
      public uint flFlags;
      public IntPtr lpOriginator;
      public uint ulRecipCount;
      public IntPtr lpRecips;
      public uint nFileCount;
      public IntPtr ptrFiles;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private struct FILE_TYPE {
      public uint ulReserved;
      public uint flFlags;
      public uint nPosition;
      public string lpszPathName;
      public string lpszTitle;
      public IntPtr lpFileType;
    }
  }
}
