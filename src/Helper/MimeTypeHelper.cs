using System;
using System.IO;
using Microsoft.Win32;

namespace Quasaren.Core.Helper
{

  /// <summary>
  /// Provides utility functions for working with MIME types.
  /// </summary>
  public static class MimeTypeHelper
  {
    /// <summary>
    /// Gets MIME type for file by its name.
    /// </summary>
    /// <param name="fileName">
    /// Name for the file, which MIME type should be returned.
    /// </param>
    /// <returns>
    /// MIME type for file with passed name.
    /// </returns>
    public static string GetMimeTypeByFileName(string fileName)
    {
      // The extension is lowered to match registry keys; a name without an extension yields an
      // empty string.
      return GetMimeTypeByFileExtension(Path.GetExtension(fileName).ToLower());
    }

    /// <summary>
    /// Gets MIME type depending on file extension.
    /// </summary>
    /// <param name="ext">
    /// File extension.
    /// </param>
    /// <returns>
    /// MIME type.
    /// </returns>
    public static string GetMimeTypeByFileExtension(string ext)
    {
      // Falls back to "application/unknown" when the extension has no registry entry or the entry
      // has no Content Type.
      string mimeType = "application/unknown";
      // Results come from the machine's registry, so the same file can map differently on
      // different hosts.
      using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext))
      {
        if (key != null && key.GetValue("Content Type") != null)
          mimeType = key.GetValue("Content Type").ToString();
      }

      return mimeType;
    }
  }
}
