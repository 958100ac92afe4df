using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Quasaren.Core.Win32;

namespace Quasaren.Core.IO
{    
    /// <summary>
    /// Writes the registry entries that tie a file extension to a type, an icon and a shell
    /// command, then tells the shell when any key was missing.
    /// </summary>
    public static class FileTypeAssociationHelper
    {

        #region [ DllImport ]
        
        /// <summary>
        /// See Shell32 unmanaged methods defined in "shlobj.h"
        /// Declared as external, leaves the body empty
        /// </summary>
        /// <param name="wEventId">Event ID</param>
        /// <param name="uFlags">int uFlags</param>
        /// <param name="dwItem1">IntPtr dwItem1</param>
        /// <param name="dwItem2">IntPtr dwItem2</param>
        [DllImport("shell32.dll")]
        static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        #endregion
        
        #region [ Constants ]

        /// <summary>
        /// A constant, which is referring to shell32.dll.
        /// </summary>
        private const uint SHCNE_ASSOCCHANGED = 0x8000000;
        
        /// <summary>
        /// A constant, which is referring to shell32.dll.
        /// </summary>
        private const uint SHCNF_IDLIST = 0;

       #endregion

         public static void AssociateFileType(string extention, string extentionDisplayName, string extentionRegistryType, string iconPath, string commandDisplayName, string command)
        {                        
            // Each registry call reports through its out flag whether the key was created or
            // already existed; the flags are AND-ed so one false makes the total false.
            bool isCreatedOrExist;
            bool isAllExist = true;
            
            // create a key for extension with FileType value.
            RegistryHelper.SetKeyValue(Registry.ClassesRoot, extention, extentionRegistryType, out isCreatedOrExist);

            // register type
            isAllExist &= isCreatedOrExist;
            // The returned type key is the parent of DefaultIcon and shell, so it has to be
            // written before them.
            RegistryKey typeRegKey = RegistryHelper.SetKeyValue(Registry.ClassesRoot, extentionRegistryType, extentionDisplayName, out isCreatedOrExist);
            
            isAllExist &= isCreatedOrExist;
            RegistryHelper.SetKeyValue(typeRegKey, "DefaultIcon", iconPath, out isCreatedOrExist);
            
            isAllExist &= isCreatedOrExist;
            RegistryKey shellRegKey = RegistryHelper.GetRegistryKey(typeRegKey, "shell", out isCreatedOrExist);
            
            isAllExist &= isCreatedOrExist;
            // The verb key takes its own name as its default value, which the shell shows as the
            // menu text.
            RegistryKey openRegKey = RegistryHelper.SetKeyValue(shellRegKey, commandDisplayName, commandDisplayName, out isCreatedOrExist);

            isAllExist &= isCreatedOrExist;
            RegistryHelper.SetKeyValue(openRegKey, "command", command, out isCreatedOrExist);
            
            // check for return value
            isAllExist &= isCreatedOrExist;
            // The shell is only told to reload associations when at least one step reported false,
            // so re-registering identical values sends no notification.
            if (!isAllExist)
                RefreshWindowsCache();
        }
        
        
        private static void RefreshWindowsCache()
        {
            // Both item pointers are zero because an association-change event names no item.
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
        


    }
}
