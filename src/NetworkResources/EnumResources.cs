/*
 * Enumerates Windows network resources through the ANSI WNet functions in Mpr.dll and collects
 * each local name with its remote name, such as a drive letter and its share path. The whole
 * enumeration runs in the constructor and walks container entries recursively, so Count and Data
 * are filled once the object exists. The default constructor lists connected disk resources.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace NetworkResources
{
  public class EnumResources
  {
    [DllImport("Mpr.dll", EntryPoint = "WNetOpenEnumA")]
    private static extern ErrorCodes WNetOpenEnum([In] ResourceScope dwScope, [In] ResourceType dwType, [In] ResourceUsage dwUsage, [In] NETRESOURCE p, out IntPtr lphEnum);

    [DllImport("Mpr.dll", EntryPoint = "WNetCloseEnum")]
    private static extern ErrorCodes WNetCloseEnum([In] IntPtr hEnum);

    [DllImport("Mpr.dll", EntryPoint = "WNetEnumResourceA")]
    private static extern ErrorCodes WNetEnumResource([In] IntPtr hEnum, ref uint lpcCount, IntPtr buffer, ref uint lpBufferSize);

    private Dictionary<string, string> aData = new Dictionary<string, string>();

    public int Count
    {
      get { return aData.Count; }
    }

    public Dictionary<string, string> Data
    {
      get { return aData; }
    }

    public EnumResources(ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType)
    {
      NETRESOURCE NetResource = new NETRESOURCE();
      EnumResource(NetResource, scope, type, usage, displayType);
    }

    public EnumResources()
    {
      NETRESOURCE NetResource = new NETRESOURCE();
      EnumResource(NetResource, ResourceScope.RESOURCE_CONNECTED, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL_RESOURCES, ResourceDisplayType.RESOURCEDISPLAYTYPE_ALL_NONCONTAINER);
    }

    private void EnumResource(NETRESOURCE pRsrc, ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType)
    {
      // Each WNetEnumResource call asks for one entry into this 16384-byte buffer, because count
      // is 1; both count and bufferSize are passed by ref and may be changed by the call.
      uint bufferSize = 16384;
      // Allocate enough unmanaged memory to hold our NETRESOURCE instance
      // That function will expect a pointer for its buffer
      IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
      IntPtr hEnum = IntPtr.Zero;

      uint count = 1;
      ErrorCodes errorCode;

      try
      {
        errorCode = WNetOpenEnum(scope, type, usage, pRsrc, out hEnum);

        if (errorCode == ErrorCodes.NO_ERROR)
        {
          // Keep reading entries until we fail
          do
          {
            errorCode = WNetEnumResource(hEnum, ref count, buffer, ref bufferSize);

            // Succeeded?
            if (errorCode == ErrorCodes.NO_ERROR)
            {
              // Convert the buffer to a structure
              Marshal.PtrToStructure(buffer, pRsrc);

              // The equality test is needed when the requested display type has no bits set, since
              // the bitwise test alone would then never match.
              if (pRsrc.dwDisplayType == displayType || (pRsrc.dwDisplayType & displayType) != 0)
              {
                // Only entries with both names non-empty are kept, and the first entry for a local
                // name wins over later duplicates.
                if (pRsrc.lpLocalName != null && pRsrc.lpRemoteName != null && pRsrc.lpLocalName != String.Empty && pRsrc.lpRemoteName != String.Empty && !aData.ContainsKey(pRsrc.lpLocalName))
                  aData.Add (pRsrc.lpLocalName, pRsrc.lpRemoteName);
              }

              // If the connection is a container, recurse
              if ((pRsrc.dwUsage & ResourceUsage.RESOURCEUSAGE_CONTAINER) == ResourceUsage.RESOURCEUSAGE_CONTAINER)
                EnumResource(pRsrc, scope, type, usage, displayType);
            }
            else
            {
              // ERROR_NO_MORE_ITEMS ends the loop normally; any other error stops reading early
              // and keeps what was already collected.
              if (errorCode != ErrorCodes.ERROR_NO_MORE_ITEMS)
                break;
            }
          }
          // Until we find an error
          while (errorCode != ErrorCodes.ERROR_NO_MORE_ITEMS);

          // Always close the enumerator
          WNetCloseEnum(hEnum);
        }
      }
      finally
      {
        // Release the buffer itself
        Marshal.FreeHGlobal(buffer);
      }
    }

    /// <summary>
    /// Mirrors the Win32 NETRESOURCE layout: four integer fields followed by four string pointers,
    /// marshalled as ANSI to match the A entry points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private class NETRESOURCE
    {
      public ResourceScope dwScope;
      public ResourceType dwType;
      public ResourceDisplayType dwDisplayType;
      public ResourceUsage dwUsage;
      public string lpLocalName;
      public string lpRemoteName;
      public string lpComment;
      public string lpProvider;
    }

    private enum ErrorCodes
    {
      NO_ERROR = 0,
      ERROR_NO_MORE_ITEMS = 259
    }
  }
}
