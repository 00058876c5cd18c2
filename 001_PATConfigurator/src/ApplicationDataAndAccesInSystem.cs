/*
 * Finds the shared and per-user application data folders and copies seed files into them once. It
 * also gives full control of a file or folder to every account that already has inherited access
 * to it. Both folder properties return a path ending in a backslash, so the Create* methods add
 * relative names to them with plain string concatenation. CreatePublicDataFile creates any missing
 * target folder, copies only when the destination is absent and the source exists, and then widens
 * the new file's ACL. A recursive folder copy and a check that rejects Program Files and System
 * paths as save locations complete the helpers.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Resources;

internal class ApplicationDataAndAccesInSystem
{
    internal static void SetFileAttributes(String plik)
    {
        if (!File.Exists(plik)) return;
        Version v = Environment.OSVersion.Version;
        // Major version 6 and above of Windows is required before ACLs are changed; other systems
        // (Mono on Linux reports its kernel version here) have no such ACLs.
        if (v.Major < 6 || Environment.OSVersion.Platform != PlatformID.Win32NT) return; // only vista and higher
        // Passing includeExplicit false and includeInherited true returns only inherited entries.
        // Each account that gets access from a parent folder is then given its own explicit
        // FullControl allow rule.
        FileSecurity sec = File.GetAccessControl(plik);
        AuthorizationRuleCollection rules = sec.GetAccessRules(false, true, typeof(NTAccount));
        foreach (AuthorizationRule rule in rules)
        {
            string accountName = rule.IdentityReference.Value.ToString();
            sec.AddAccessRule(new FileSystemAccessRule(accountName, FileSystemRights.FullControl, AccessControlType.Allow));
        }
        // The rules added above only change the in-memory FileSecurity object, and nothing reaches
        // the file until this call writes it back.
        File.SetAccessControl(plik, sec);
    }

    /// <summary>
    /// Applies the same procedure as SetFileAttributes to a folder: it returns quietly for a
    /// missing folder or a non-NT or pre-6 system, otherwise it adds explicit FullControl for every
    /// account with an inherited rule.
    /// </summary>
    internal static void SetDirectoryAttributes(String directory)
    {
        if (!Directory.Exists(directory)) return;
        Version v = Environment.OSVersion.Version;
        if (v.Major < 6 || Environment.OSVersion.Platform != PlatformID.Win32NT) return; // only vista and higher
        DirectorySecurity sec = Directory.GetAccessControl(directory);
        AuthorizationRuleCollection rules = sec.GetAccessRules(false, true, typeof(NTAccount));
        foreach (AuthorizationRule rule in rules)
        {
            string accountName = rule.IdentityReference.Value.ToString();
            sec.AddAccessRule(new FileSystemAccessRule(accountName, FileSystemRights.FullControl, AccessControlType.Allow));
        }
        Directory.SetAccessControl(directory, sec);
    }

#region Metody Dostepu do plików wyjściowych

    internal static String CurrentPublicDataDirectory
    {
        get
        {
            // Appending "..\" and resolving with GetFullPath gives the parent of
            // Application.CommonAppDataPath, one level above that path's last segment.
            String path = Path.GetFullPath(Application.CommonAppDataPath + "\\..\\");
            // A trailing separator is ensured so that callers can append a relative name directly.
            if (!path.EndsWith("\\")) path += "\\";
            return path;
        }
    }

    /// <summary>
    /// Returns the full path of the named subfolder of the shared data folder in both branches,
    /// creating the folder first when it is missing.
    /// </summary>
    internal static String CreatePublicDirectory(String DirectoryName)
    {
        String path = null;
        if (!Directory.Exists(CurrentPublicDataDirectory + DirectoryName))
        {
            Directory.CreateDirectory(CurrentPublicDataDirectory + DirectoryName);
            path = CurrentPublicDataDirectory + DirectoryName;
        }
        else path = CurrentPublicDataDirectory + DirectoryName;
        return path;
    }

    /// <summary>
    /// Files are copied before subfolders are recursed into. File.Copy is called without overwrite,
    /// so a file of the same name already in the destination raises IOException and stops the copy
    /// partway.
    /// </summary>
    public static void CopyFolderRecursively(string sourceFolder, string destFolder)
    {
        if (!Directory.Exists(destFolder))
            Directory.CreateDirectory(destFolder);
        string[] files = Directory.GetFiles(sourceFolder);
        foreach (string file in files)
        {
            string name = Path.GetFileName(file);
            string dest = Path.Combine(destFolder, name);
            File.Copy(file, dest);
        }
        string[] folders = Directory.GetDirectories(sourceFolder);
        foreach (string folder in folders)
        {
            string name = Path.GetFileName(folder);
            string dest = Path.Combine(destFolder, name);
            CopyFolderRecursively(folder, dest);
        }
    }

    /// <summary>
    /// destinationFile is relative to the shared data folder and may include subfolders. The return
    /// value is that base folder, not the file path. Nothing happens when the destination already
    /// exists or the source is missing.
    /// </summary>
    internal static String CreatePublicDataFile(String sourceFile, String destinationFile)
    {
        String path = CurrentPublicDataDirectory;
        if (!File.Exists(path + destinationFile))
        {
            if (File.Exists(sourceFile))
            {
                if (!Directory.Exists(Path.GetDirectoryName(path + destinationFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path + destinationFile));
                    SetFileAttributes(Path.GetDirectoryName(path + destinationFile));
                }
                File.Copy(sourceFile, path + destinationFile);
                SetFileAttributes(path + destinationFile);
            }
        }
        return path;
    }

    internal static String CurrentUserDataDirectory
    {
        get
        {
            // The same parent-of-path step as CurrentPublicDataDirectory, applied to the per-user
            // local data path.
            String path = Path.GetFullPath(Application.LocalUserAppDataPath + "\\..\\");
            if (!path.EndsWith("\\")) path += "\\";
            return path;
        }
    }


    /// <summary>
    /// Unlike CreatePublicDataFile, this creates no folders, so destinationFile must name a file in
    /// a folder that already exists or File.Copy throws. It returns the per-user base folder.
    /// </summary>
    internal static String CreateCurrentUserDataFile(String sourceFile, String destinationFile)
    {
        String path = CurrentUserDataDirectory;
        if (!File.Exists(path + destinationFile))
        {
            if (File.Exists(sourceFile))
            {
                File.Copy(sourceFile, path + destinationFile);
                SetFileAttributes(path + destinationFile);
            }
        }
        return path;
    }

    /// <summary>
    /// Null or empty input is refused. Otherwise the test is a plain, case-sensitive prefix match,
    /// so "C:\Program Files\App" is refused but a differently cased spelling of the same folder
    /// passes.
    /// </summary>
    internal static bool CanUseThisDirectoryToSaveUserProjectFile(String userDirectory)
    {
        if (String.IsNullOrEmpty(userDirectory)) return false;
        String forbiden = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        if (userDirectory.StartsWith(forbiden)) return false;
        forbiden = Environment.GetFolderPath(Environment.SpecialFolder.System);
        if (userDirectory.StartsWith(forbiden)) return false;
        return true;
    }
#endregion
}
