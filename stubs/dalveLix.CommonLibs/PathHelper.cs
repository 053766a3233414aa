// Stand-in for dalveLix.CommonLibs' PathHelper, an outside library that is not in this repository.
using System;

namespace dalveLix.CommonLibs
{
    public static class PathHelper
    {
        /// <summary>
        /// The folder the running program was loaded from.
        /// </summary>
        public static string AppPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
