using System;
using System.Diagnostics;
using System.Reflection;

namespace Zalvario.Classes.HelperClasses
{
    /// <summary>
    /// The version of the program this library runs in, which inside Dynamics GP is GP's own
    /// version (for example 18.3 for GP 18.3).
    /// </summary>
    public static class AssemblyHelpers
    {
        public static int GetVersionMajor()
        {
            return GetHostVersion().Major;
        }

        public static int GetVersionMinor()
        {
            return GetHostVersion().Minor;
        }

        /// <summary>
        /// The version of the host process's entry assembly. GP's Dynamics.exe is native code and
        /// has no entry assembly, so there the file version of the process's executable is used.
        /// </summary>
        private static Version GetHostVersion()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
                return entryAssembly.GetName().Version;

            using (Process process = Process.GetCurrentProcess())
            {
                FileVersionInfo file = process.MainModule.FileVersionInfo;
                return new Version(file.FileMajorPart, file.FileMinorPart, file.FileBuildPart, file.FilePrivatePart);
            }
        }
    }
}
