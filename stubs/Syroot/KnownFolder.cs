// Stand-in for Syroot.Windows.IO.KnownFolders (no package registry here serves it): the path of a user's known folder.
using System;
using System.IO;

namespace Syroot.Windows.IO
{
    public enum KnownFolderType
    {
        Downloads
    }

    public class KnownFolder
    {
        private readonly KnownFolderType myType;

        public KnownFolder(KnownFolderType theType)
        {
            myType = theType;
        }

        /// <summary>
        ///     The folder's path under the user's profile, e.g. C:\Users\name\Downloads.
        /// </summary>
        public string Path => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), myType.ToString());
    }
}
